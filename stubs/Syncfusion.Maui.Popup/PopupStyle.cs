// Stands in for Syncfusion.Maui.Popup.PopupStyle: the colours and header font SfPopup applies to the view it
// shows when opened.
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Popup")]

namespace Syncfusion.Maui.Popup;

/// <summary>
/// Carries the popup's colours, header font, border and corner settings as bindable values with no
/// behaviour of its own; it lists only some of Syncfusion's PopupStyle properties, and SfPopup here
/// applies the background, header and button values but never Stroke, StrokeThickness or
/// CornerRadius.
/// </summary>
public class PopupStyle : Element
{
    public static readonly BindableProperty AcceptButtonBackgroundProperty = Create(nameof(AcceptButtonBackground), typeof(Brush));
    public static readonly BindableProperty AcceptButtonTextColorProperty = Create(nameof(AcceptButtonTextColor), typeof(Color));
    public static readonly BindableProperty DeclineButtonBackgroundProperty = Create(nameof(DeclineButtonBackground), typeof(Brush));
    public static readonly BindableProperty DeclineButtonTextColorProperty = Create(nameof(DeclineButtonTextColor), typeof(Color));
    public static readonly BindableProperty FooterBackgroundProperty = Create(nameof(FooterBackground), typeof(Brush));
    public static readonly BindableProperty HeaderBackgroundProperty = Create(nameof(HeaderBackground), typeof(Brush));
    public static readonly BindableProperty HeaderTextColorProperty = Create(nameof(HeaderTextColor), typeof(Color));
    public static readonly BindableProperty HeaderFontAttributeProperty = Create(nameof(HeaderFontAttribute), typeof(FontAttributes), FontAttributes.None);
    public static readonly BindableProperty HeaderFontSizeProperty = Create(nameof(HeaderFontSize), typeof(double), 17d);
    public static readonly BindableProperty PopupBackgroundProperty = Create(nameof(PopupBackground), typeof(Brush));
    public static readonly BindableProperty StrokeProperty = Create(nameof(Stroke), typeof(Brush));
    public static readonly BindableProperty StrokeThicknessProperty = Create(nameof(StrokeThickness), typeof(double), 1d);
    public static readonly BindableProperty CornerRadiusProperty = Create(nameof(CornerRadius), typeof(CornerRadius), new CornerRadius(0));

    static BindableProperty Create(string name, Type type, object? defaultValue = null) =>
        BindableProperty.Create(name, type, typeof(PopupStyle), defaultValue);

    public Brush? AcceptButtonBackground { get => (Brush?)GetValue(AcceptButtonBackgroundProperty); set => SetValue(AcceptButtonBackgroundProperty, value); }
    public Color? AcceptButtonTextColor { get => (Color?)GetValue(AcceptButtonTextColorProperty); set => SetValue(AcceptButtonTextColorProperty, value); }
    public Brush? DeclineButtonBackground { get => (Brush?)GetValue(DeclineButtonBackgroundProperty); set => SetValue(DeclineButtonBackgroundProperty, value); }
    public Color? DeclineButtonTextColor { get => (Color?)GetValue(DeclineButtonTextColorProperty); set => SetValue(DeclineButtonTextColorProperty, value); }
    public Brush? FooterBackground { get => (Brush?)GetValue(FooterBackgroundProperty); set => SetValue(FooterBackgroundProperty, value); }
    public Brush? HeaderBackground { get => (Brush?)GetValue(HeaderBackgroundProperty); set => SetValue(HeaderBackgroundProperty, value); }
    public Color? HeaderTextColor { get => (Color?)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }
    public FontAttributes HeaderFontAttribute { get => (FontAttributes)GetValue(HeaderFontAttributeProperty); set => SetValue(HeaderFontAttributeProperty, value); }
    public double HeaderFontSize { get => (double)GetValue(HeaderFontSizeProperty); set => SetValue(HeaderFontSizeProperty, value); }
    public Brush? PopupBackground { get => (Brush?)GetValue(PopupBackgroundProperty); set => SetValue(PopupBackgroundProperty, value); }
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
}
