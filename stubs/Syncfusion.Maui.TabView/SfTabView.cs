// Stands in for Syncfusion.Maui.TabView: SfTabView shows a tab bar (TabBarHeight high, hidden at 0) with one
// header per tab item (a button with its Header, or HeaderItemTemplate's view per item of ItemsSource) and the
// selected SfTabItem below it; the other tab items stay in the tree, hidden. Tapping a header selects its tab
// (SelectedIndex, two-way).
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Syncfusion.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.TabView")]

namespace Syncfusion.Maui.TabView;

public enum TabBarPlacement { Top, Bottom }
public enum TabWidthMode { Default, SizeToContent }

public class TabItemCollection : ObservableCollection<SfTabItem> { }

public class SfTabItem : ContentView
{
    public static readonly BindableProperty HeaderProperty =
        BindableProperty.Create(nameof(Header), typeof(string), typeof(SfTabItem), null);
    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfTabItem), null);

    public string? Header { get => (string?)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public Color? TextColor { get => (Color?)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
}

[ContentProperty(nameof(Items))]
public class SfTabView : ContentView
{
    public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable));
    public static readonly BindableProperty HeaderItemTemplateProperty = Create(nameof(HeaderItemTemplate), typeof(DataTemplate));
    public static readonly BindableProperty SelectedIndexProperty = Create(nameof(SelectedIndex), typeof(int), 0, BindingMode.TwoWay);
    public static readonly BindableProperty TabBarHeightProperty = Create(nameof(TabBarHeight), typeof(double), 48d);
    public static readonly BindableProperty TabBarPlacementProperty = Create(nameof(TabBarPlacement), typeof(TabBarPlacement), TabBarPlacement.Top);
    /// <summary>
    /// TabWidthMode and IndicatorBackground only trigger a rebuild here; nothing reads them, while
    /// the Syncfusion tab view uses them to size the headers and paint the selection indicator.
    /// </summary>
    public static readonly BindableProperty TabWidthModeProperty = Create(nameof(TabWidthMode), typeof(TabWidthMode), TabWidthMode.Default);
    public static readonly BindableProperty IndicatorBackgroundProperty = Create(nameof(IndicatorBackground), typeof(Brush));

    static BindableProperty Create(string name, Type type, object? defaultValue = null, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, type, typeof(SfTabView), defaultValue, mode, propertyChanged: (b, o, n) => ((SfTabView)b).Update());

    readonly HorizontalStackLayout _tabBar = [];
    readonly Grid _tabContent = [];

    public SfTabView()
    {
        LicenseNotice.Validate();
        Items.CollectionChanged += (s, e) => Update();
        Content = new VerticalStackLayout { _tabBar, _tabContent };
        Update();
    }

    public TabItemCollection Items { get; } = [];

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate? HeaderItemTemplate { get => (DataTemplate?)GetValue(HeaderItemTemplateProperty); set => SetValue(HeaderItemTemplateProperty, value); }
    public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    public double TabBarHeight { get => (double)GetValue(TabBarHeightProperty); set => SetValue(TabBarHeightProperty, value); }
    public TabBarPlacement TabBarPlacement { get => (TabBarPlacement)GetValue(TabBarPlacementProperty); set => SetValue(TabBarPlacementProperty, value); }
    public TabWidthMode TabWidthMode { get => (TabWidthMode)GetValue(TabWidthModeProperty); set => SetValue(TabWidthModeProperty, value); }
    public Brush? IndicatorBackground { get => (Brush?)GetValue(IndicatorBackgroundProperty); set => SetValue(IndicatorBackgroundProperty, value); }

    void Update()
    {
        if (Content is not VerticalStackLayout layout)
            return;
        layout.Clear();
        layout.Add(TabBarPlacement == TabBarPlacement.Top ? _tabBar : _tabContent);
        layout.Add(TabBarPlacement == TabBarPlacement.Top ? _tabContent : _tabBar);

        _tabBar.Clear();
        _tabBar.IsVisible = TabBarHeight > 0;
        _tabBar.HeightRequest = TabBarHeight;
        var headers = ItemsSource?.Cast<object>().ToList() ?? Items.Cast<object>().ToList();
        for (int index = 0; index < headers.Count; index++)
        {
            int selected = index;
            var command = new Command(() => SelectedIndex = selected);
            if (headers[index] is SfTabItem item)
            {
                var button = new Button { Command = command, FontAttributes = index == SelectedIndex ? FontAttributes.Bold : FontAttributes.None };
                button.SetBinding(Button.TextProperty, new Binding(nameof(SfTabItem.Header), source: item));
                button.SetBinding(Button.TextColorProperty, new Binding(nameof(SfTabItem.TextColor), source: item));
                _tabBar.Add(button);
            }
            else
            {
                var header = new ContentView { Content = HeaderItemTemplate?.CreateContent() as View ?? new Label { Text = headers[index]?.ToString() }, BindingContext = headers[index] };
                header.GestureRecognizers.Add(new TapGestureRecognizer { Command = command });
                _tabBar.Add(header);
            }
        }

        if (!_tabContent.Children.SequenceEqual(Items))
        {
            _tabContent.Clear();
            foreach (var item in Items)
                _tabContent.Add(item);
        }
        for (int index = 0; index < Items.Count; index++)
            Items[index].IsVisible = index == SelectedIndex;
    }
}
