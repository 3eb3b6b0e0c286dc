// Stands in for MauiIcons.Core's MauiIcon control: a Label showing the icon's name (or its number when the
// enum has no name for it) in IconColor at IconSize, so a text screen can print it.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MauiIcons.Core;

public class MauiIcon : ContentView
{
    public static readonly BindableProperty IconProperty =
        BindableProperty.Create(nameof(Icon), typeof(Enum), typeof(MauiIcon), propertyChanged: (b, _, n) => ((MauiIcon)b).label.Text = n?.ToString());

    public static readonly BindableProperty IconColorProperty =
        BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(MauiIcon), propertyChanged: (b, _, n) => ((MauiIcon)b).label.TextColor = (Color?)n);

    public static readonly BindableProperty IconSizeProperty =
        BindableProperty.Create(nameof(IconSize), typeof(double), typeof(MauiIcon), 30d, propertyChanged: (b, _, n) => ((MauiIcon)b).label.FontSize = (double)n);

    // The app sets Height in XAML; VisualElement.Height is read-only, so it is taken as the requested height.
    public static new readonly BindableProperty HeightProperty =
        BindableProperty.Create(nameof(Height), typeof(double), typeof(MauiIcon), -1d, propertyChanged: (b, _, n) => ((MauiIcon)b).HeightRequest = (double)n);

    readonly Label label = new() { FontSize = 30d };

    public MauiIcon()
    {
        Content = label;
    }

    public Enum? Icon
    {
        get => (Enum?)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public Color? IconColor
    {
        get => (Color?)GetValue(IconColorProperty);
        set => SetValue(IconColorProperty, value);
    }

    public double IconSize
    {
        get => (double)GetValue(IconSizeProperty);
        set => SetValue(IconSizeProperty, value);
    }

    public new double Height
    {
        get => (double)GetValue(HeightProperty);
        set => SetValue(HeightProperty, value);
    }
}
