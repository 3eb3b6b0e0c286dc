// Stands in for Syncfusion.Maui.ListView's small types: the enums, the grid layout, the drag-and-drop
// controller and the event args SfListView raises.
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.ListView")]

namespace Syncfusion.Maui.ListView;

public enum SelectionMode { None, Single, SingleDeselect, Multiple }
public enum TouchGesture { Tap, DoubleTap, LongPress }
public enum AutoFitMode { None, Height, DynamicHeight }
public enum LoadMoreOption { None, Manual, Auto }
public enum DragStartMode { None, OnHold }
public enum DragAction { DragStarted, Dragging, Drop }

public abstract class ListViewLayout : BindableObject { }

/// <summary>Lays the items out in SpanCount columns.</summary>
public class GridLayout : ListViewLayout
{
    public static readonly BindableProperty SpanCountProperty =
        BindableProperty.Create(nameof(SpanCount), typeof(int), typeof(GridLayout), 1);

    public int SpanCount { get => (int)GetValue(SpanCountProperty); set => SetValue(SpanCountProperty, value); }
}

/// <summary>With UpdateSource, a dropped item is moved in ItemsSource too.</summary>
public class DragDropController
{
    public bool UpdateSource { get; set; }
}

public class ItemTappedEventArgs(object? dataItem) : EventArgs
{
    public object? DataItem { get; } = dataItem;
}

public class ItemDoubleTappedEventArgs(object? dataItem) : EventArgs
{
    public object? DataItem { get; } = dataItem;
}

public class ItemLongPressEventArgs(object? dataItem) : EventArgs
{
    public object? DataItem { get; } = dataItem;
}

public class ItemDraggingEventArgs(DragAction action, object? dataItem, int oldIndex, int newIndex) : EventArgs
{
    public DragAction Action { get; } = action;
    public object? DataItem { get; } = dataItem;
    public int OldIndex { get; } = oldIndex;
    public int NewIndex { get; } = newIndex;
}
