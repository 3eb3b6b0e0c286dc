using System.Windows.Input;
using BoilerplateGenerator;

namespace LorviVio.Controls.Snackbar;

public partial class Snackbar : ContentView
{
    #region Public properties

    /// <summary>
    /// Gets or sets a value indicating whether Snackbar is opened.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsOpenProperty 
        = CreateBindableProperty(nameof(IsOpen), false, IsOpenChanged);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty GeoFencingTappedCommandProperty 
        = CreateBindableProperty<ICommand>(nameof(GeoFencingTappedCommand), null,
            defaultBindingMode: BindingMode.OneWay);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty AccessSharingTappedCommandProperty 
        = CreateBindableProperty<ICommand>(nameof(AccessSharingTappedCommand), null, 
            defaultBindingMode: BindingMode.OneWay);
    
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsAccessSharingBadgeVisibleProperty 
        = CreateBindableProperty<bool>(nameof(IsAccessSharingBadgeVisible), false);

    #endregion

    public Snackbar()
    {
        InitializeComponent();
        // Starts the panel hidden and moved 150 units down, the same state Close leaves it in.
        Close();
    }

    private static void IsOpenChanged(BindableObject bindable, object oldValue, 
        object newValue)
    {
        if (bindable is not Snackbar snackbar || newValue == null)
        {
            return;
        }

        if (!snackbar.IsOpen)
        {
            snackbar.Close();
        }
        else
        {
            snackbar.Open();
        }
    }

    /// <summary>
    /// In milliseconds, shared by the fade and the slide.
    /// </summary>
    private const int AnimationDuration = 350;

    public async void Close()
    {
        // The fade is not awaited, so it runs alongside the 350 ms slide, and the await below ends
        // when the slide does.
        _ = this.FadeTo(0, AnimationDuration, Easing.Linear);
        if (await this.TranslateTo(0, 150, AnimationDuration, Easing.CubicInOut))
        {
            return;
        }
        // This runs only after the slide finishes without being cancelled, so the view stays visible during the animation.
        // Writing false to IsOpen here keeps it in step with direct Close calls.
        IsOpen = IsVisible = false;
    }

    public async void Open()
    {
        // Visibility has to be set before the fade starts, or the fade-in would not be seen.
        IsVisible = true;
        _ = this.FadeTo(1, AnimationDuration, Easing.Linear);
        await this.TranslateTo(0, 0, AnimationDuration, Easing.CubicInOut);
    }
}
