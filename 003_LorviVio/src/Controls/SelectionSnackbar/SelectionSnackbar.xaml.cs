/*
 * Declares a content view's bindable properties, namely four command slots, a selection count and
 * an all-selected flag, for callers to bind. Each property is registered through
 * CreateBindableProperty with a name, a default value and a binding mode, and carries an attribute
 * that names its value type.
 */
using System.Windows.Input;

using Colors = Microsoft.Maui.Graphics.Colors;
using MauiMarginThickness = Microsoft.Maui.Thickness;

namespace LorviVio.Controls.SelectionSnackbar;

using BoilerplateGenerator;

public partial class SelectionSnackbar : ContentView
{
    public SelectionSnackbar()
    {
        // Builds the view from its XAML markup; named elements from it are only usable after this
        // call.
        InitializeComponent();
    }

    /// <summary>
    /// The four command properties default to null and bind one way, so the view only receives them
    /// from its binding source.
    /// </summary>
    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty SelectAllCommandProperty = CreateBindableProperty<ICommand>("SelectAllCommand", null, null, BindingMode.OneWay);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty DeleteCommandProperty = CreateBindableProperty<ICommand>("DeleteCommand", null, null, BindingMode.OneWay);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty CloseCommandProperty = CreateBindableProperty<ICommand>("CloseCommand", null, null, BindingMode.OneWay);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty DoneCommandProperty = CreateBindableProperty<ICommand>("DoneCommand", null, null, BindingMode.OneWay);

    /// <summary>
    /// The count and the flag bind two ways, so values set on the view flow back to the bound
    /// source; they start at 0 and false.
    /// </summary>
    [BindableObjectProperty(typeof(int))]
    public static readonly BindableProperty SelectionCountProperty = CreateBindableProperty("SelectionCount", 0, null, BindingMode.TwoWay);

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsAllSelectedProperty = CreateBindableProperty("IsAllSelected", false, null, BindingMode.TwoWay);
}
