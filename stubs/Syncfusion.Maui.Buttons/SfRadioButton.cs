// Stands in for Syncfusion.Maui.Buttons' radio buttons: SfRadioButton is a MAUI RadioButton showing its Text;
// buttons sharing an SfRadioGroupKey, or placed in one SfRadioGroup, check one at a time (MAUI's radio
// grouping), and SfRadioGroup raises CheckedChanged when one of its buttons gets checked.
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Buttons;

public class SfRadioGroupKey
{
    internal string GroupName { get; } = Guid.NewGuid().ToString();
}

public class SfRadioButton : RadioButton
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(SfRadioButton), null,
            propertyChanged: (b, o, n) => ((SfRadioButton)b).Content = n);
    public static readonly BindableProperty GroupKeyProperty =
        BindableProperty.Create(nameof(GroupKey), typeof(SfRadioGroupKey), typeof(SfRadioButton), null,
            propertyChanged: (b, o, n) => ((SfRadioButton)b).GroupName = (n as SfRadioGroupKey)?.GroupName);

    public SfRadioButton() => LicenseNotice.Validate();

    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public SfRadioGroupKey? GroupKey { get => (SfRadioGroupKey?)GetValue(GroupKeyProperty); set => SetValue(GroupKeyProperty, value); }
}

public class CheckedChangedEventArgs(SfRadioButton? previousItem, SfRadioButton? currentItem) : EventArgs
{
    public SfRadioButton? PreviousItem { get; } = previousItem;
    public SfRadioButton? CurrentItem { get; } = currentItem;
}

public class SfRadioGroup : VerticalStackLayout
{
    SfRadioButton? _checked;

    public SfRadioGroup() => LicenseNotice.Validate();

    public event EventHandler<CheckedChangedEventArgs>? CheckedChanged;

    protected override void OnChildAdded(Element child)
    {
        base.OnChildAdded(child);
        if (child is SfRadioButton button)
            button.CheckedChanged += OnButtonCheckedChanged;
    }

    protected override void OnChildRemoved(Element child, int oldLogicalIndex)
    {
        base.OnChildRemoved(child, oldLogicalIndex);
        if (child is SfRadioButton button)
            button.CheckedChanged -= OnButtonCheckedChanged;
    }

    void OnButtonCheckedChanged(object? sender, Microsoft.Maui.Controls.CheckedChangedEventArgs e)
    {
        if (!e.Value || sender is not SfRadioButton button)
            return;
        var previous = _checked;
        _checked = button;
        CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(previous, button));
    }
}
