/*
 * Declares three bindable properties by their static fields only; the generator writes each CLR
 * wrapper and the CreateBindableProperty helper into the other partial half. The helper's default
 * binding mode is two-way, so CircleColor binds two-way while the command and its parameter are
 * set to one-way.
 */
using BoilerplateGenerator;
using System.Windows.Input;

namespace LorviVio.Controls.ColorSelectionCircle;

/// <summary>
/// A tappable circle of one colour; a tap runs IconTappedCommand with CommandParameter.
/// </summary>
public partial class ColorSelectionCircle : ContentView
{
    public ColorSelectionCircle()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The typeof argument must match the generic type, because the generated CircleColor wrapper
    /// casts GetValue to it.
    /// </summary>
    [BindableObjectProperty(typeof(Color))]
    public static readonly BindableProperty CircleColorProperty = CreateBindableProperty<Color>("CircleColor", Colors.Transparent);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty IconTappedCommandProperty = CreateBindableProperty<ICommand>("IconTappedCommand", null, defaultBindingMode: BindingMode.OneWay);

    [BindableObjectProperty(typeof(object))]
    public static readonly BindableProperty CommandParameterProperty = CreateBindableProperty<object>("CommandParameter", null, defaultBindingMode: BindingMode.OneWay);
}
