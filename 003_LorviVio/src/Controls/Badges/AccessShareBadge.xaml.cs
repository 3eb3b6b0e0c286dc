namespace LorviVio.Controls.Badges;

/// <summary>
/// Marks a device that was shared with this user. Its content comes entirely from the XAML
/// control template; owners show or hide it through IsVisible.
/// </summary>
public partial class AccessShareBadge : ContentView
{
    public AccessShareBadge()
    {
        InitializeComponent();
    }
}
