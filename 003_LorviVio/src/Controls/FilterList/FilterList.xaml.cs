/*
 * Declares a reusable filter view that exposes its title, its list of dropdown options, its
 * selected option and two commands as bindable properties, so a page can bind them to its view
 * model. The title, option list and selection use two-way binding, so changes made inside the view
 * are written back to the bound source. The two commands bind one way, from the source into the
 * view.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using BoilerplateGenerator;
using LorviVio.Models;

namespace LorviVio.Controls.FilterList;

public partial class FilterList : ContentView
{
    public FilterList()
    {
        // Builds the view's element tree from its markup, so it must run before any named element
        // is used.
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TitleProperty =
        CreateBindableProperty<string>(
            nameof(Title),
            defaultValue: "",
            defaultBindingMode: BindingMode.TwoWay
        );

    /// <summary>
    /// Defaults to null, so no options exist until a collection is bound; ObservableCollection
    /// raises change notifications when items are added or removed.
    /// </summary>
    [BindableObjectProperty(typeof(ObservableCollection<DropdownModel>))]
    public static readonly BindableProperty EnumListProperty =
        CreateBindableProperty<ObservableCollection<DropdownModel>>(
            nameof(EnumList),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay
        );

    [BindableObjectProperty(typeof(DropdownModel))]
    public static readonly BindableProperty SelectedItemProperty =
        CreateBindableProperty<DropdownModel>(
            nameof(SelectedItem),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay
        );

    /// <summary>
    /// One way: the view reads the command from its source but never replaces it.
    /// </summary>
    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty SelectionChangedCommandProperty =
        CreateBindableProperty<ICommand>(
            nameof(SelectionChangedCommand),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay
        );

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty DismissFilterOverlayCommandProperty =
        CreateBindableProperty<ICommand>(
            nameof(DismissFilterOverlayCommand),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay
        );
}
