/*
 * Code-behind that loads the view's markup and exposes two bindable command properties, one for
 * WhatsApp and one for live-chat buttons.
 */
using System.Windows.Input;
using BoilerplateGenerator;

namespace LorviVio.Views.HomePage.Support.Components;

public partial class NonAustralasianSupportView
{
    public NonAustralasianSupportView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Both commands start as null and bind two-way unless a binding sets its own mode.
    /// </summary>
    [BindableObjectProperty(typeof(ICommand))] public static readonly BindableProperty WhatsAppButtonCommandProperty =
        CreateBindableProperty<ICommand>(nameof(WhatsAppButtonCommand), null, defaultBindingMode: BindingMode.TwoWay);

    [BindableObjectProperty(typeof(ICommand))] public static readonly BindableProperty LiveChatButtonCommandProperty =
        CreateBindableProperty<ICommand>(nameof(LiveChatButtonCommand), null, defaultBindingMode: BindingMode.TwoWay);
}
