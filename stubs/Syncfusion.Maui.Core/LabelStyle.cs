// Stands in for Syncfusion.Maui.Core.LabelStyle: the text style SfTextInputLayout applies to its hint
// and helper labels (the app sets TextColor, and subclasses it).
namespace Syncfusion.Maui.Core;

public class LabelStyle : Element
{
    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(LabelStyle), null);

    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}
