/*
 * Code-behind for an accordion container view that only loads its XAML content.
 */
namespace LorviVio.Controls.AccordionControls;

public partial class AccordionFrame : ContentView
{
    public AccordionFrame()
    {
        InitializeComponent();
    }
}
