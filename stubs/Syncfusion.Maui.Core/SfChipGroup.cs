// Stands in for Syncfusion.Maui.Core.SfChipGroup: one chip (a button) per item of ItemsSource, laid out in
// ChipLayout. Choice chips select one item (SelectedItem); filter chips toggle items in a collection
// (SelectedItem holds it). A selected chip's text starts with a check mark. Clicking raises ChipClicked.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Syncfusion.Maui.Core;

public enum SfChipsType { Input, Choice, Filter, Action }

public class SfChipGroup : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable));
    public static readonly BindableProperty SelectedItemProperty = Create(nameof(SelectedItem), typeof(object), BindingMode.TwoWay);
    public static readonly BindableProperty DisplayMemberPathProperty = Create(nameof(DisplayMemberPath), typeof(string));
    public static readonly BindableProperty ChipTypeProperty = Create(nameof(ChipType), typeof(SfChipsType));
    public static readonly BindableProperty ChipLayoutProperty = Create(nameof(ChipLayout), typeof(Layout));

    static BindableProperty Create(string name, Type type, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, type, typeof(SfChipGroup), type.IsValueType ? Activator.CreateInstance(type) : null, mode,
            propertyChanged: (b, o, n) => ((SfChipGroup)b).OnChanged(name, o, n));

    public SfChipGroup()
    {
        LicenseNotice.Validate();
        ChipLayout = new FlexLayout { Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap };
    }

    public event EventHandler<EventArgs>? ChipClicked;

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public string? DisplayMemberPath { get => (string?)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
    public SfChipsType ChipType { get => (SfChipsType)GetValue(ChipTypeProperty); set => SetValue(ChipTypeProperty, value); }
    public Layout? ChipLayout { get => (Layout?)GetValue(ChipLayoutProperty); set => SetValue(ChipLayoutProperty, value); }

    void OnChanged(string property, object? oldValue, object? newValue)
    {
        if (property == nameof(ItemsSource))
        {
            if (oldValue is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= OnItemsChanged;
            if (newValue is INotifyCollectionChanged newItems) newItems.CollectionChanged += OnItemsChanged;
        }
        if (property == nameof(SelectedItem))
        {
            if (oldValue is INotifyCollectionChanged oldSelection) oldSelection.CollectionChanged -= OnItemsChanged;
            if (newValue is INotifyCollectionChanged newSelection) newSelection.CollectionChanged += OnItemsChanged;
        }
        if (property == nameof(ChipLayout))
            Content = ChipLayout;
        BuildChips();
    }

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e) => BuildChips();

    bool IsSelected(object item) =>
        ChipType == SfChipsType.Filter && SelectedItem is IList selected ? selected.Contains(item) : Equals(SelectedItem, item);

    string DisplayText(object item) =>
        (string.IsNullOrEmpty(DisplayMemberPath) ? item : item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item))?.ToString() ?? "";

    void BuildChips()
    {
        if (ChipLayout == null)
            return;
        ChipLayout.Clear();
        foreach (object item in ItemsSource ?? Array.Empty<object>())
        {
            var chip = new Button { Text = (IsSelected(item) ? "✓ " : "") + DisplayText(item) };
            chip.Clicked += (s, e) => OnChipClicked(chip, item);
            ChipLayout.Add(chip);
        }
    }

    void OnChipClicked(Button chip, object item)
    {
        // Input and Action chips only raise ChipClicked here, while Syncfusion's Input chips also
        // carry a close button that removes their item.
        if (ChipType == SfChipsType.Choice)
            SelectedItem = item;
        else if (ChipType == SfChipsType.Filter)
        {
            if (SelectedItem is not IList selected)
                SelectedItem = selected = new ObservableCollection<object>();
            if (selected.Contains(item)) selected.Remove(item); else selected.Add(item);
        }
        ChipClicked?.Invoke(chip, EventArgs.Empty);
    }
}
