/*
 * Declares a partial control with two bindable properties, an action-status model and a
 * device-name visibility flag, whose wrappers read and write the property store through GetValue
 * and SetValue.
 */
using BoilerplateGenerator;
using LorviVio.Enums;
using LorviVio.Models;

namespace LorviVio.Controls.ActionStatusFrame;
public partial class ActionStatusFrame
{
    [BindableObjectProperty(typeof(ActivationModel))]
    public static readonly BindableProperty ActionStatusModelProperty = CreateBindableProperty("ActionStatusModel", new ActivationModel()
    {
        IconUri = string.Empty,
        Type = GsmActionTypeEnum.NotApplicable,
        State = Enums.ActionFrameState.Idle,
        StatusLabelColor = Colors.White,
        TriggerId = 0,
        IsDemoOperator = true,
        OperatorGuid = new Guid(),
        OperatorName = string.Empty,
        Favorite = true,
        FavoriteIndex = 0,
        ProductType = ProductsEnum.UnknownDx,
        DeviceId = 0,
        Name = string.Empty,
        MappedIconUri = "gray_gsm_action_input.png"
    });


    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty ShowDeviceNameProperty = CreateBindableProperty<bool>("ShowDeviceName", true);
    public ActionStatusFrame()
    {
        // Loads the XAML-defined layout, which must happen before any of its elements are used.
        InitializeComponent();
    }

    public ActivationModel ActionStatusModel
    {
        get => (ActivationModel)GetValue(ActionStatusModelProperty);
        set => SetValue(ActionStatusModelProperty, value);
    }

    public bool ShowDeviceName
    {
        get => (bool)GetValue(ShowDeviceNameProperty);
        set => SetValue(ShowDeviceNameProperty, value);
    }
}
