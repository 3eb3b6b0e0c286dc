/*
 * A tab view whose IsSelected flag is derived from two bindable integers: it is true exactly when
 * Index equals SelectedIndex. Both change callbacks and the constructor recompute the flag, so a
 * parent can bind the same SelectedIndex to every tab and each tab works out for itself whether it
 * is the selected one. A value set directly on IsSelected lasts only until Index or SelectedIndex
 * next changes.
 */
using BoilerplateGenerator;
using CommunityToolkit.Maui.Behaviors;
using System.Windows.Input;

namespace LorviVio.Controls.HomeTabStrip;

public partial class HomeTab : ContentView
{
    /// <summary>
    /// Only this property passes OneWay; all the others take the helper's TwoWay default.
    /// </summary>
    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty TabSelectedCommandProperty =
        CreateBindableProperty<ICommand>(nameof(TabSelectedCommand), null, null, BindingMode.OneWay);
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsSelectedProperty =
        CreateBindableProperty<bool>(nameof(IsSelected), false);
    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty IconUriProperty =
        CreateBindableProperty<string>(nameof(IconUri), "");
    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TitleProperty =
        CreateBindableProperty<string>(nameof(Title), "");
    [BindableObjectProperty(typeof(int))]
    public static readonly BindableProperty IndexProperty =
        CreateBindableProperty<int>(nameof(Index), 0, propertyChanged: IndexChanged);
    [BindableObjectProperty(typeof(int))]
    public static readonly BindableProperty SelectedIndexProperty =
        CreateBindableProperty<int>(nameof(SelectedIndex), 0, propertyChanged: SelectedIndexChanged);
    public ICommand? TabSelectedCommand
    {
        get => (ICommand?)GetValue(TabSelectedCommandProperty);
        set => SetValue(TabSelectedCommandProperty, value);
    }
    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }
    public string IconUri
    {
        get => (string)GetValue(IconUriProperty);
        set => SetValue(IconUriProperty, value);
    }
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
    public int Index
    {
        get => (int)GetValue(IndexProperty);
        set => SetValue(IndexProperty, value);
    }
    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    public HomeTab()
    {
        InitializeComponent();
        // Both indexes default to 0, so a newly built tab starts selected until bindings assign
        // different values.
        IsSelected = Index == SelectedIndex;
    }

    private static void IndexChanged(BindableObject bindable, Object oldValue, Object newValue)
    {
        HomeTab homeTab = (HomeTab)bindable;
        homeTab.IsSelected = homeTab.Index == homeTab.SelectedIndex;
    }

    /// <summary>
    /// Registers each property with HomeTab as the declaring type, using TwoWay unless the caller
    /// gives another binding mode.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue,
        BindableProperty.BindingPropertyChangedDelegate? propertyChanged = null,
        BindingMode defaultBindingMode = BindingMode.TwoWay) =>
        BindableProperty.Create(propertyName, typeof(T), typeof(HomeTab), defaultValue, defaultBindingMode,
            propertyChanged: propertyChanged);

    /// <summary>
    /// Recomputes IsSelected when SelectedIndex changes; Index changes recompute it as well.
    /// </summary>
    private static void SelectedIndexChanged(BindableObject bindable, Object oldValue, Object newValue)
    {
        // The pattern match skips any non-int value instead of letting a cast throw; otherwise
        // newValue is the new SelectedIndex used in the comparison.
        if (newValue is not int selectedIndex)
            return;

        HomeTab homeTab = (HomeTab)bindable;
        homeTab.IsSelected = homeTab.Index == selectedIndex;
    }
}
