/*
 * Hosts an SMS button view whose state sits in one bindable Model property, which is read and
 * written through ModelProperty.
 */
namespace LorviVio.Controls.SmsButton;

public partial class SmsButton : ContentView
{
    public SmsButton()
    {
        InitializeComponent();
    }

    [BoilerplateGenerator.BindableObjectProperty(typeof(Models.SmsButtonModel))]
    public static readonly BindableProperty ModelProperty = CreateBindableProperty<Models.SmsButtonModel>(
        nameof(Model),
        new Models.SmsButtonModel
        {
            Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.Cell,
            CommandName = "",
            Command = null,
            IsLoading = false,
        });

    public Models.SmsButtonModel Model
    {
        get => (Models.SmsButtonModel)GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }
}
