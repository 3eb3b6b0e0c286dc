// Stands in for Syncfusion.Maui.Buttons.SfSwitch: a MAUI Switch whose IsOn follows IsToggled both ways.
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Buttons;

public class SfSwitch : Switch
{
    public static readonly BindableProperty IsOnProperty =
        BindableProperty.Create(nameof(IsOn), typeof(bool), typeof(SfSwitch), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfSwitch)b).IsToggled = (bool)n);

    public SfSwitch()
    {
        LicenseNotice.Validate();
        Toggled += (s, e) => IsOn = e.Value;
    }

    public bool IsOn { get => (bool)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }
}
