/*
 * Provides a reusable search-bar view that keeps its state in four bindable properties, so a page
 * can bind text, a placeholder and two commands to it. Each property is registered through one
 * shared helper. Each CLR wrapper reads and writes only through GetValue and SetValue, so bindings
 * and change notifications see every update.
 */
using System.Data;
using BoilerplateGenerator;
using MauiIcons.Core;

namespace LorviVio.Controls.SearchBarFrame;

public partial class SearchBarFrame : ContentView
{
    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TextProperty = CreateBindableProperty<string>("Text", defaultValue: "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty PlaceholderProperty = CreateBindableProperty<string>("Placeholder", defaultValue: "");


    [BindableObjectProperty(typeof(System.Windows.Input.ICommand))]
    public static readonly BindableProperty TextChangedCommandProperty = CreateBindableProperty<System.Windows.Input.ICommand>("TextChangedCommand", defaultValue: default(System.Windows.Input.ICommand), defaultBindingMode: BindingMode.OneWay);
    
    [BindableObjectProperty(typeof(System.Windows.Input.ICommand))]
    public static readonly BindableProperty SearchCommandProperty = CreateBindableProperty<System.Windows.Input.ICommand>("SearchCommand", defaultValue: default(System.Windows.Input.ICommand), defaultBindingMode: BindingMode.OneWay);
    
    /// <summary>
    /// Registers each property with SearchBarFrame as owner, using TwoWay unless the caller
    /// overrides it; none of the shown properties pass a propertyChanged callback.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay) => BindableProperty.Create(propertyName, typeof(T), typeof(SearchBarFrame), defaultValue, propertyChanged: propertyChanged, defaultBindingMode: defaultBindingMode);
    
    public SearchBarFrame()
    {
        // Builds the child elements declared in the matching XAML, which must exist before any
        // named child is used.
        InitializeComponent();
    }
    
    /// <summary>
    /// The wrapper is a typed view over the stored value, so a binding and code setting Text always
    /// agree.
    /// </summary>
    public string Text
    {
        get
        {
            return (string)base.GetValue(SearchBarFrame.TextProperty);;
        }
        set
        {
            base.SetValue(SearchBarFrame.TextProperty, value);
        }
    }
    
    public string Placeholder
    {
        get
        {
            return (string)base.GetValue(SearchBarFrame.PlaceholderProperty);;
        }
        set
        {
            base.SetValue(SearchBarFrame.PlaceholderProperty, value);
        }
    }
    
    public System.Windows.Input.ICommand TextChangedCommand
    {
        get
        {
            return (System.Windows.Input.ICommand)base.GetValue(SearchBarFrame.TextChangedCommandProperty);;
        }
        set
        {
            base.SetValue(SearchBarFrame.TextChangedCommandProperty, value);
        }
    }
    
    public System.Windows.Input.ICommand SearchCommand
    {
        get
        {
            return (System.Windows.Input.ICommand)base.GetValue(SearchBarFrame.SearchCommandProperty);;
        }
        set
        {
            base.SetValue(SearchBarFrame.SearchCommandProperty, value);
        }
    }
}
