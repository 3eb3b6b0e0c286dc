// Stands in for Syncfusion.Maui.Buttons.SfButton: shows the view its Content template makes; a tap (its
// TapGestureRecognizer) runs Command with CommandParameter while the button is enabled and not input
// transparent.
using System.Windows.Input;
using Syncfusion.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Buttons")]

namespace Syncfusion.Maui.Buttons;

[ContentProperty(nameof(Content))]
public class SfButton : Grid
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton), null);
    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(SfButton), null);
    /// <summary>
    /// Stroke is stored but never drawn, unlike Syncfusion's SfButton, which paints its border with
    /// this brush.
    /// </summary>
    public static readonly BindableProperty StrokeProperty =
        BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(SfButton), null);
    public static readonly BindableProperty ContentProperty =
        BindableProperty.Create(nameof(Content), typeof(DataTemplate), typeof(SfButton), null,
            propertyChanged: (b, o, n) => ((SfButton)b).OnContentChanged());

    public SfButton()
    {
        LicenseNotice.Validate();
        GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
    }

    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public DataTemplate? Content { get => (DataTemplate?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

    void OnContentChanged()
    {
        Clear();
        if (Content?.CreateContent() is View view)
            Add(view);
    }

    void OnTapped()
    {
        if (IsEnabled && !InputTransparent && Command?.CanExecute(CommandParameter) == true)
            Command.Execute(CommandParameter);
    }
}
