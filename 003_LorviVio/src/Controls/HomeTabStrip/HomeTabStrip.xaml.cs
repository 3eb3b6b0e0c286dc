using BoilerplateGenerator;
using System.Windows.Input;

namespace LorviVio.Controls.HomeTabStrip;

/// <summary>
/// The home page's bottom tab bar: one HomeTab per HomeTabEnum value, in that order, so a tab's
/// Index is its HomeTabEnum value. The inbox tab carries the unread count, the more tab a badge.
/// </summary>
public partial class HomeTabStrip : ContentView
{
    public HomeTabStrip()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Starts at -1 so that a first selection of tab 0 still reaches the tabs as a change.
    /// </summary>
    [BindableObjectProperty(typeof(int))]
    public static readonly BindableProperty SelectedIndexProperty = CreateBindableProperty<int>("SelectedIndex", -1);

    /// <summary>
    /// Run with the tapped tab's index as its parameter.
    /// </summary>
    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty TabSelectedCommandProperty = CreateBindableProperty<ICommand>("TabSelectedCommand", null, defaultBindingMode: BindingMode.OneWay);

    [BindableObjectProperty(typeof(int))]
    public static readonly BindableProperty UnreadNotificationCountProperty = CreateBindableProperty<int>("UnreadNotificationCount", 0);

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsMoreNotificationActiveProperty = CreateBindableProperty<bool>("IsMoreNotificationActive", false);
}
