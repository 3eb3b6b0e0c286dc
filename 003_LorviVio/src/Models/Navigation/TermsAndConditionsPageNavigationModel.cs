/*
 * Single IsViewing flag passed to the terms and conditions page.
 */
namespace LorviVio.Models.Navigation;

internal class TermsAndConditionsPageNavigationModel
{
    public bool IsViewing { get; set; }
}
