/*
 * Carries the one device whose admins are to be shown.
 */
namespace LorviVio.Models.Navigation;

internal class ViewAdminsPageNavigationModel
{
    public OperatorModel Device { get; set; }
}
