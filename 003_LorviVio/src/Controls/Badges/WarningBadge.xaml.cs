/*
 * Badge view whose constructor just loads its XAML-defined content.
 */
namespace LorviVio.Controls.Badges;

public partial class WarningBadge : ContentView
{
    public WarningBadge()
    {
        InitializeComponent();
    }
}
