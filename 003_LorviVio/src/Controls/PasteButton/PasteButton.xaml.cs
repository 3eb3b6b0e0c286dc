/*
 * Control code-behind exposing one command whose value lives in the bindable property store rather
 * than a field.
 */
namespace LorviVio.Controls.PasteButton;

using BoilerplateGenerator;
using System.Windows.Input;

public partial class PasteButton
{
    public PasteButton()
    {
        InitializeComponent();
    }

    public ICommand PasteCommand
    {
        // The value comes from PasteCommandProperty, so it is null until something sets it;
        // bindings default to two-way.
        get => (ICommand)GetValue(PasteCommandProperty);
        set => SetValue(PasteCommandProperty, value);
    }

	[BindableObjectProperty(typeof(ICommand))]
	public static readonly BindableProperty PasteCommandProperty = CreateBindableProperty<ICommand>(
        propertyName: nameof(PasteCommand),
        defaultValue: null,
        defaultBindingMode: BindingMode.TwoWay);
}
