// Stands in for Syncfusion.Maui.ListView.SfListView: shows the header, one view per item of ItemsSource built
// from ItemTemplate (or SelectedItemTemplate for a selected item; DataTemplateSelector aware, a ViewCell is
// unwrapped), a "Load More" button (LoadMoreOption.Manual) and the footer, and rebuilds them when the source
// collection changes. A host drives it with TapItem, DoubleTapItem, LongPressItem and DragItem (each item view
// also carries a TapGestureRecognizer whose Command is TapItem); they raise the events the real one raises,
// select as SelectionMode and SelectionGesture say, and a drop moves the item in the source when
// DragDropController.UpdateSource is set.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.ListView;

public class SfListView : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable));
    public static readonly BindableProperty ItemTemplateProperty = Create(nameof(ItemTemplate), typeof(DataTemplate));
    public static readonly BindableProperty SelectedItemTemplateProperty = Create(nameof(SelectedItemTemplate), typeof(DataTemplate));
    public static readonly BindableProperty HeaderTemplateProperty = Create(nameof(HeaderTemplate), typeof(DataTemplate));
    public static readonly BindableProperty FooterTemplateProperty = Create(nameof(FooterTemplate), typeof(DataTemplate));
    public static readonly BindableProperty FooterSizeProperty = Create(nameof(FooterSize), typeof(double), -1d);
    public static readonly BindableProperty ItemSizeProperty = Create(nameof(ItemSize), typeof(double), -1d);
    public static readonly BindableProperty ItemSpacingProperty = Create(nameof(ItemSpacing), typeof(Thickness), new Thickness(0));
    public static readonly BindableProperty AutoFitModeProperty = Create(nameof(AutoFitMode), typeof(AutoFitMode), AutoFitMode.None);
    public static readonly BindableProperty ItemsLayoutProperty = Create(nameof(ItemsLayout), typeof(ListViewLayout));
    public static readonly BindableProperty SelectionModeProperty = Create(nameof(SelectionMode), typeof(SelectionMode), SelectionMode.Single);
    public static readonly BindableProperty SelectionGestureProperty = Create(nameof(SelectionGesture), typeof(TouchGesture), TouchGesture.Tap);
    public static readonly BindableProperty SelectedItemProperty = Create(nameof(SelectedItem), typeof(object), mode: BindingMode.TwoWay);
    public static readonly BindableProperty SelectionChangedCommandProperty = Create(nameof(SelectionChangedCommand), typeof(ICommand));
    public static readonly BindableProperty LoadMoreOptionProperty = Create(nameof(LoadMoreOption), typeof(LoadMoreOption), LoadMoreOption.None);
    public static readonly BindableProperty LoadMoreCommandProperty = Create(nameof(LoadMoreCommand), typeof(ICommand));
    /// <summary>
    /// IsScrollingEnabled and ScrollBarVisibility change nothing here, because the items sit in a
    /// plain stack with no scroll view, while Syncfusion's list scrolls its own items.
    /// </summary>
    public static readonly BindableProperty IsScrollingEnabledProperty = Create(nameof(IsScrollingEnabled), typeof(bool), true);
    public static readonly BindableProperty ScrollBarVisibilityProperty = Create(nameof(ScrollBarVisibility), typeof(ScrollBarVisibility), ScrollBarVisibility.Default);
    public static readonly BindableProperty DragStartModeProperty = Create(nameof(DragStartMode), typeof(DragStartMode), DragStartMode.None);
    public static readonly BindableProperty DragDropControllerProperty = Create(nameof(DragDropController), typeof(DragDropController));

    static BindableProperty Create(string name, Type type, object? defaultValue = null, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, type, typeof(SfListView), defaultValue, mode,
            propertyChanged: (b, o, n) => ((SfListView)b).OnBindablePropertyChanged(name, o, n));

    readonly List<object?> _items = [];
    readonly List<object?> _selectedItems = [];

    public SfListView()
    {
        LicenseNotice.Validate();
        Rebuild();
    }

    public event EventHandler<ItemTappedEventArgs>? ItemTapped;
    public event EventHandler<ItemDoubleTappedEventArgs>? ItemDoubleTapped;
    public event EventHandler<ItemLongPressEventArgs>? ItemLongPress;
    public event EventHandler<ItemDraggingEventArgs>? ItemDragging;

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public DataTemplate? SelectedItemTemplate { get => (DataTemplate?)GetValue(SelectedItemTemplateProperty); set => SetValue(SelectedItemTemplateProperty, value); }
    public DataTemplate? HeaderTemplate { get => (DataTemplate?)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public DataTemplate? FooterTemplate { get => (DataTemplate?)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
    public double FooterSize { get => (double)GetValue(FooterSizeProperty); set => SetValue(FooterSizeProperty, value); }
    public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
    public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
    public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
    public ListViewLayout? ItemsLayout { get => (ListViewLayout?)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
    public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
    public TouchGesture SelectionGesture { get => (TouchGesture)GetValue(SelectionGestureProperty); set => SetValue(SelectionGestureProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public ICommand? SelectionChangedCommand { get => (ICommand?)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }
    public LoadMoreOption LoadMoreOption { get => (LoadMoreOption)GetValue(LoadMoreOptionProperty); set => SetValue(LoadMoreOptionProperty, value); }
    public ICommand? LoadMoreCommand { get => (ICommand?)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
    public bool IsScrollingEnabled { get => (bool)GetValue(IsScrollingEnabledProperty); set => SetValue(IsScrollingEnabledProperty, value); }
    public ScrollBarVisibility ScrollBarVisibility { get => (ScrollBarVisibility)GetValue(ScrollBarVisibilityProperty); set => SetValue(ScrollBarVisibilityProperty, value); }
    public DragStartMode DragStartMode { get => (DragStartMode)GetValue(DragStartModeProperty); set => SetValue(DragStartModeProperty, value); }
    public DragDropController? DragDropController { get => (DragDropController?)GetValue(DragDropControllerProperty); set => SetValue(DragDropControllerProperty, value); }

    /// <summary>The items shown, in order (a host numbers them from 0).</summary>
    public IReadOnlyList<object?> Items => _items;

    public void TapItem(int index)
    {
        var item = _items[index];
        ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
        if (SelectionGesture == TouchGesture.Tap) Select(item);
    }

    /// <summary>The first touch of a double tap is a tap of its own.</summary>
    public void DoubleTapItem(int index)
    {
        TapItem(index);
        var item = _items[index];
        ItemDoubleTapped?.Invoke(this, new ItemDoubleTappedEventArgs(item));
        if (SelectionGesture == TouchGesture.DoubleTap) Select(item);
    }

    public void LongPressItem(int index)
    {
        var item = _items[index];
        ItemLongPress?.Invoke(this, new ItemLongPressEventArgs(item));
        if (SelectionGesture == TouchGesture.LongPress) Select(item);
    }

    /// <summary>Holds item <paramref name="from"/> and drops it at <paramref name="to"/> (DragStartMode.OnHold only).</summary>
    public void DragItem(int from, int to)
    {
        if (DragStartMode == DragStartMode.None)
            return;
        var item = _items[from];
        ItemDragging?.Invoke(this, new ItemDraggingEventArgs(DragAction.DragStarted, item, from, from));
        ItemDragging?.Invoke(this, new ItemDraggingEventArgs(DragAction.Dragging, item, from, to));
        ItemDragging?.Invoke(this, new ItemDraggingEventArgs(DragAction.Drop, item, from, to));
        if (DragDropController?.UpdateSource == true && ItemsSource is IList source && from != to)
        {
            source.RemoveAt(from);
            source.Insert(to, item);
        }
    }

    /// <summary>The "Load More" button's action: runs LoadMoreCommand.</summary>
    public void LoadMore()
    {
        if (LoadMoreCommand?.CanExecute(null) == true)
            LoadMoreCommand.Execute(null);
    }

    void Select(object? item)
    {
        switch (SelectionMode)
        {
            case SelectionMode.None:
                return;
            case SelectionMode.Single:
                _selectedItems.Clear();
                _selectedItems.Add(item);
                break;
            default:
                bool wasSelected = _selectedItems.Remove(item);
                if (SelectionMode == SelectionMode.SingleDeselect) _selectedItems.Clear();
                if (!wasSelected) _selectedItems.Add(item);
                break;
        }
        SelectedItem = _selectedItems.LastOrDefault();
        if (SelectionChangedCommand?.CanExecute(SelectedItem) == true)
            SelectionChangedCommand.Execute(SelectedItem);
        Rebuild();
    }

    void OnBindablePropertyChanged(string property, object? oldValue, object? newValue)
    {
        switch (property)
        {
            case nameof(ItemsSource):
                if (oldValue is INotifyCollectionChanged oldItems) oldItems.CollectionChanged -= OnItemsChanged;
                if (newValue is INotifyCollectionChanged newItems) newItems.CollectionChanged += OnItemsChanged;
                _selectedItems.Clear();
                break;
            case nameof(ItemsLayout):
                if (oldValue is GridLayout oldLayout) oldLayout.PropertyChanged -= OnLayoutChanged;
                if (newValue is GridLayout newLayout) newLayout.PropertyChanged += OnLayoutChanged;
                break;
            case nameof(SelectedItem):
                if (newValue != null && !_selectedItems.Contains(newValue))
                {
                    if (SelectionMode != SelectionMode.Multiple) _selectedItems.Clear();
                    _selectedItems.Add(newValue);
                }
                else if (newValue == null && SelectionMode != SelectionMode.Multiple)
                    _selectedItems.Clear();
                break;
            case nameof(SelectionChangedCommand) or nameof(LoadMoreCommand) or nameof(IsScrollingEnabled) or nameof(ScrollBarVisibility)
                or nameof(SelectionGesture) or nameof(DragStartMode) or nameof(DragDropController):
                return;
        }
        Rebuild();
    }

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e) => Rebuild();

    void OnLayoutChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e) => Rebuild();

    void Rebuild()
    {
        _items.Clear();
        foreach (var item in ItemsSource ?? Array.Empty<object>())
            _items.Add(item);
        _selectedItems.RemoveAll(item => !_items.Contains(item));

        var root = new VerticalStackLayout();
        if (HeaderTemplate != null)
            root.Add(CreateView(HeaderTemplate, null));

        int span = ItemsLayout is GridLayout grid ? Math.Max(1, grid.SpanCount) : 1;
        Layout itemsPanel = span == 1 ? new VerticalStackLayout() : new Grid();
        if (itemsPanel is Grid itemsGrid)
            for (int column = 0; column < span; column++)
                itemsGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        for (int index = 0; index < _items.Count; index++)
        {
            var item = _items[index];
            var template = _selectedItems.Contains(item) && SelectedItemTemplate != null ? SelectedItemTemplate : ItemTemplate;
            var holder = new ContentView { Content = CreateView(template, item), Padding = ItemSpacing };
            if (AutoFitMode == AutoFitMode.None && ItemSize > 0)
                holder.HeightRequest = ItemSize;
            int tapped = index;
            holder.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => TapItem(tapped)) });
            if (itemsPanel is Grid panelGrid)
            {
                if (index % span == 0) panelGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                panelGrid.Add(holder, index % span, index / span);
            }
            else
                itemsPanel.Add(holder);
        }
        root.Add(itemsPanel);

        // Only Manual shows anything: with LoadMoreOption.Auto nothing here ever runs
        // LoadMoreCommand, while Syncfusion's list runs it when scrolling reaches the end of the
        // items.
        if (LoadMoreOption == LoadMoreOption.Manual)
            root.Add(new Button { Text = "Load More", Command = new Command(LoadMore) });
        if (FooterTemplate != null)
        {
            var footer = CreateView(FooterTemplate, null);
            if (FooterSize > 0) footer.HeightRequest = FooterSize;
            root.Add(footer);
        }
        Content = root;
    }

    View CreateView(DataTemplate? template, object? item)
    {
        if (template is DataTemplateSelector selector)
            template = selector.SelectTemplate(item, this);
        object? content = template?.CreateContent();
#pragma warning disable CS0618 // the app's item templates wrap their views in ViewCell
        if (content is ViewCell owned)
            owned.Parent = this; // the list holds its cells, so a template binding in one finds the templated parent above the list
        var view = content is ViewCell cell ? cell.View : content as View ?? new Label { Text = item?.ToString() };
#pragma warning restore CS0618
        if (item != null)
            view.BindingContext = item;
        return view;
    }
}
