using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using System.Windows.Input;

namespace LorviVio.Controls.EmptyListPlaceholder;

/// <summary>
/// Shown in place of an empty list: an image or an icon, a title, an optional description and an
/// optional button. Parts left empty are hidden.
/// </summary>
public partial class EmptyListPlaceholder : ContentView
{
    public EmptyListPlaceholder()
    {
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty ImageUriProperty = CreateBindableProperty<string>("ImageUri", "");

    [BindableObjectProperty(typeof(MaterialOutlinedIcons?))]
    public static readonly BindableProperty IconProperty = CreateBindableProperty<MaterialOutlinedIcons?>("Icon", null);

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TitleProperty = CreateBindableProperty<string>("Title", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty DescriptionProperty = CreateBindableProperty<string>("Description", "");

    /// <summary>
    /// The button shows only while this is set.
    /// </summary>
    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty ButtonTextProperty = CreateBindableProperty<string>("ButtonText", "");

    [BindableObjectProperty(typeof(MaterialOutlinedIcons?))]
    public static readonly BindableProperty ButtonIconProperty = CreateBindableProperty<MaterialOutlinedIcons?>("ButtonIcon", null);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty ButtonCommandProperty = CreateBindableProperty<ICommand>("ButtonCommand", null, defaultBindingMode: BindingMode.OneWay);
}
