/*
 * Declares a content view's bindable settings: a focus flag, a tap command, normal and focused
 * icon colours, and tooltip text, each registered with its own default value.
 */
using BoilerplateGenerator;
using System.Windows.Input;

namespace LorviVio.Controls.TooltipInfo;

public partial class TooltipInfo : ContentView
{
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsFocusedStateProperty = CreateBindableProperty(nameof(IsFocusedState), false);

    /// <summary>
    /// Defaults to null and binds two-way, so a command set on the view can flow back to the bound
    /// source.
    /// </summary>
    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty IconTappedCommandProperty = CreateBindableProperty(nameof(IconTappedCommand), (ICommand)null!, defaultBindingMode: BindingMode.TwoWay);

    [BindableObjectProperty(typeof(Color))]
    public static readonly BindableProperty IconColorProperty = CreateBindableProperty(nameof(IconColor), Colors.White);

    /// <summary>
    /// This and IconColor both default to white, so they differ only when one is given another
    /// value.
    /// </summary>
    [BindableObjectProperty(typeof(Color))]
    public static readonly BindableProperty FocusedIconColorProperty = CreateBindableProperty(nameof(FocusedIconColor), Colors.White);

    /// <summary>
    /// Defaults to an empty string rather than null.
    /// </summary>
    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TooltipTextProperty = CreateBindableProperty(nameof(TooltipText), "");

    public TooltipInfo()
    {
        // Builds the child elements declared in the matching XAML.
        InitializeComponent();
    }
}
