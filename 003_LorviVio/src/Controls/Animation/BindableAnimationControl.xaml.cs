/*
 * Animates the view whenever one of two bindable properties changes. A new TranslateY value slides
 * it vertically, and a new FadeInOut value fades it in or out while switching its visibility. Each
 * change handler first checks the control's type and the new value's type, and returns silently on
 * a mismatch. It then queues the animation on the application dispatcher.
 */
using BoilerplateGenerator;


namespace LorviVio.Controls.Animation;

public partial class BindableAnimationControl : ContentView
{
    [BindableObjectProperty(typeof(int))]
    public static readonly BindableProperty TranslateYProperty = CreateBindableProperty(nameof(TranslateY), 0, propertyChanged: TranslationChangedHandler);

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty FadeInOutProperty = CreateBindableProperty(nameof(FadeInOut), false, propertyChanged: FadeInOutChangedHandler);

    public BindableAnimationControl()
    {
        InitializeComponent();
    }

    private static void FadeInOutChangedHandler(BindableObject bindable, object oldvalue, object newvalue)
    {
        if (bindable is not BindableAnimationControl control)
        {
            return;
        }
        if (newvalue is not bool fadeInOut)
        {
            return;
        }

        // The view is made visible before a fade-in so the fade can be seen. It is hidden only
        // after a fade-out that ran to the end, so a cancelled fade-out leaves it visible.
        Application.Current?.Dispatcher.Dispatch(async () =>
        {
            // Mostrar el control = true
            if (fadeInOut)
            {
                control.IsVisible = true;
            }

            // Fade
            bool cancelled = await control.FadeTo(fadeInOut ? 1 : 0);

            // Mostrar el control = false
            if (!fadeInOut && !cancelled)
            {
                control.IsVisible = false;
            }
        });
    }

    private static void TranslationChangedHandler(BindableObject bindable, object oldvalue, object newvalue)
    {
        if (bindable is not BindableAnimationControl control)
        {
            return;
        }
        if (newvalue is not int translateY)
        {
            return;
        }

        Application.Current?.Dispatcher.Dispatch(async () =>
        {
            // The target is an absolute offset rather than a relative step. X returns to 0 and Y
            // becomes the bound value, eased over 200 ms.
            await control.TranslateTo(0, translateY, 200, Easing.CubicInOut);
        });
    }
}
