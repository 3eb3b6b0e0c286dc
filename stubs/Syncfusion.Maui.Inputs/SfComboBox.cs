// Stands in for Syncfusion.Maui.Inputs.SfComboBox: a button showing the selected item's text (TextMemberPath);
// tapping it opens the drop-down, one button per item of ItemsSource (DisplayMemberPath), and tapping an item
// selects it (SelectedItem, two-way) and closes the drop-down.
using System.Collections;
using Syncfusion.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Inputs")]

namespace Syncfusion.Maui.Inputs;

public enum ComboBoxSelectionMode { Default, Single, Multiple }

public class SfComboBox : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable));
    public static readonly BindableProperty SelectedItemProperty = Create(nameof(SelectedItem), typeof(object), mode: BindingMode.TwoWay);
    public static readonly BindableProperty DisplayMemberPathProperty = Create(nameof(DisplayMemberPath), typeof(string));
    public static readonly BindableProperty TextMemberPathProperty = Create(nameof(TextMemberPath), typeof(string));
    /// <summary>
    /// SelectionMode is stored but selection here is always single, while Syncfusion's Multiple
    /// mode keeps several chosen items.
    /// </summary>
    public static readonly BindableProperty SelectionModeProperty = Create(nameof(SelectionMode), typeof(ComboBoxSelectionMode), ComboBoxSelectionMode.Default);
    /// <summary>
    /// Neither a clear button nor a border is ever drawn, whatever IsClearButtonVisible and
    /// ShowBorder say, while Syncfusion's combo box shows both by default.
    /// </summary>
    public static readonly BindableProperty IsClearButtonVisibleProperty = Create(nameof(IsClearButtonVisible), typeof(bool), true);
    public static readonly BindableProperty ShowBorderProperty = Create(nameof(ShowBorder), typeof(bool), true);
    public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), typeof(Color));
    public static readonly BindableProperty DropDownItemTextColorProperty = Create(nameof(DropDownItemTextColor), typeof(Color));
    public static readonly BindableProperty DropDownBackgroundProperty = Create(nameof(DropDownBackground), typeof(Brush));
    public static readonly BindableProperty SelectedDropDownItemBackgroundProperty = Create(nameof(SelectedDropDownItemBackground), typeof(Brush));

    static BindableProperty Create(string name, Type type, object? defaultValue = null, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, type, typeof(SfComboBox), defaultValue, mode, propertyChanged: (b, o, n) => ((SfComboBox)b).Update());

    bool _isDropDownOpen;

    public SfComboBox()
    {
        LicenseNotice.Validate();
        Update();
    }

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public string? DisplayMemberPath { get => (string?)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
    public string? TextMemberPath { get => (string?)GetValue(TextMemberPathProperty); set => SetValue(TextMemberPathProperty, value); }
    public ComboBoxSelectionMode SelectionMode { get => (ComboBoxSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
    public bool IsClearButtonVisible { get => (bool)GetValue(IsClearButtonVisibleProperty); set => SetValue(IsClearButtonVisibleProperty, value); }
    public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public Color? DropDownItemTextColor { get => (Color?)GetValue(DropDownItemTextColorProperty); set => SetValue(DropDownItemTextColorProperty, value); }
    public Brush? DropDownBackground { get => (Brush?)GetValue(DropDownBackgroundProperty); set => SetValue(DropDownBackgroundProperty, value); }
    public Brush? SelectedDropDownItemBackground { get => (Brush?)GetValue(SelectedDropDownItemBackgroundProperty); set => SetValue(SelectedDropDownItemBackgroundProperty, value); }

    static string Text(object? item, string? path) =>
        (string.IsNullOrEmpty(path) || item == null ? item : item.GetType().GetProperty(path)?.GetValue(item))?.ToString() ?? "";

    void Update()
    {
        // The selected item's text shows on a button here, where Syncfusion's combo box shows it
        // in a text field that can be typed into when the box is editable.
        var layout = new VerticalStackLayout
        {
            new Button
            {
                Text = Text(SelectedItem, TextMemberPath), TextColor = TextColor,
                Command = new Command(() => { _isDropDownOpen = !_isDropDownOpen; Update(); })
            }
        };
        // The open drop-down's items are stacked under the button inside the control and push
        // later views down, where Syncfusion's combo box opens them in a popup over the page.
        if (_isDropDownOpen)
            foreach (var item in ItemsSource ?? Array.Empty<object>())
                layout.Add(new Button
                {
                    Text = Text(item, DisplayMemberPath), TextColor = DropDownItemTextColor,
                    Background = Equals(item, SelectedItem) ? SelectedDropDownItemBackground : DropDownBackground,
                    Command = new Command(() => { _isDropDownOpen = false; SelectedItem = item; Update(); })
                });
        Content = layout;
    }
}
