/*
 * Defines a MAUI content view that exposes a collection of dropdown items and a selected item as
 * bindable properties. Both properties are registered through one shared helper, so they default
 * to two-way binding and are owned by this control type.
 */
using BoilerplateGenerator;
using LorviVio.Models;

using System.Collections.ObjectModel;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace LorviVio.Controls.DropdownList
{
    public partial class DropdownList : ContentView
    {
        /// <summary>
        /// source for the dropdown
        /// </summary>

        [BindableObjectProperty(typeof(ObservableCollection<DropdownModel>))]
        public static readonly BindableProperty ItemsSourceProperty =
            CreateBindableProperty<ObservableCollection<DropdownModel>>(nameof(ItemsSource),
                new ObservableCollection<DropdownModel>(), propertyChanged: null);

        /// <summary>
        /// Reads and writes the value held in the bindable property store, so values set from code
        /// and values set through a binding go to the same place.
        /// </summary>
        public ObservableCollection<DropdownModel> ItemsSource
        {
            get => (ObservableCollection<DropdownModel>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// selected item
        /// </summary>
        [BindableObjectProperty(typeof(DropdownModel))]
        public static readonly BindableProperty SelectedItemProperty =
            CreateBindableProperty<DropdownModel>(nameof(SelectedItem), new DropdownModel(), propertyChanged: null);

        /// <summary>
        /// With the two-way default, a change made from inside the control flows back to the bound
        /// source.
        /// </summary>
        public DropdownModel SelectedItem
        {
            get => (DropdownModel)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Registers propertyName with type T and owner DropdownList, passing no validation
        /// callback.
        /// </summary>
        public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay) => BindableProperty.Create(propertyName, typeof(T), typeof(DropdownList), defaultValue, defaultBindingMode, null, propertyChanged);

        public DropdownList()
        {
            // Loads the children declared in the view's XAML.
            InitializeComponent();
        }

    }
}
