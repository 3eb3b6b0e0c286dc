using BoilerplateGenerator;

namespace LorviVio.Controls.Badges;

/// <summary>
/// Shows the number of unread notifications; hidden while the count is 0.
/// </summary>
public partial class NotificationCountBadge : ContentView
{
    public NotificationCountBadge()
    {
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(int))]
    public static readonly BindableProperty NotificationCountProperty = CreateBindableProperty<int>("NotificationCount", 0);
}
