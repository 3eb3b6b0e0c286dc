/*
 * Declares a reusable card view whose title, description, button text, image, button flag, command
 * and icon are bindable properties, so pages can set them from XAML or data bindings.
 */
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using LorviVio.Resources.LanguageResources;
using System.Windows.Input;

namespace LorviVio.Controls.TipCard;

public partial class TipCard : ContentView
{
	public TipCard()
	{
		// Loads the card's layout from its paired XAML file.
		InitializeComponent();
	}

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty CardTitleProperty = CreateBindableProperty(nameof(CardTitle), "");


    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty CardDescriptionProperty = CreateBindableProperty(nameof(CardDescription), "");


    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty ButtonTextProperty = CreateBindableProperty(nameof(ButtonText), "");


    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TipImageSourceProperty = CreateBindableProperty(nameof(TipImageSource), "");


    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty HasButtonProperty = CreateBindableProperty(nameof(HasButton), false);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty OpenCommandProperty = CreateBindableProperty<ICommand>(nameof(OpenCommand), null, defaultBindingMode: BindingMode.TwoWay);

    [BindableObjectProperty(typeof(MaterialOutlinedIcons?))]
    public static readonly BindableProperty IconProperty = CreateBindableProperty<MaterialOutlinedIcons?>(nameof(Icon), MaterialOutlinedIcons.Keyboard);
}
