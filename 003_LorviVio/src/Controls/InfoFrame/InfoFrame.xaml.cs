/*
 * Declares the bindable properties of a XAML-defined control showing a title, a collection of info
 * items, a footer and pull-to-refresh state with its command. Each property is a static
 * BindableProperty registered by name, and its attribute names the value type.
 */
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Enums;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using Syncfusion.Maui.PullToRefresh;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace LorviVio.Controls.InfoFrame
{
    public partial class InfoFrame
    {
        public InfoFrame()
        {
            // Builds the control's visual tree from its XAML markup.
            InitializeComponent();
        }

        [BindableObjectProperty(typeof(string))]
        public static readonly BindableProperty TitleProperty = CreateBindableProperty("Title", "");

        /// <summary>
        /// The default collection is created once, when the static fields initialize, not once per
        /// control instance.
        /// </summary>
        [BindableObjectProperty(typeof(ObservableCollection<InfoItemModel>))]
        public static readonly BindableProperty InfoItemsProperty = CreateBindableProperty("InfoItems", new ObservableCollection<InfoItemModel>());

        /// <summary>
        /// This is the only property here that states a binding mode: OneWay carries the command
        /// from the binding source into the control only.
        /// </summary>
        [BindableObjectProperty(typeof(ICommand))]
        public static readonly BindableProperty RefreshTriggeredCommandProperty = CreateBindableProperty("RefreshTriggeredCommand", default(ICommand?), defaultBindingMode: BindingMode.OneWay);

        [BindableObjectProperty(typeof(bool))]
        public static readonly BindableProperty IsRefreshingProperty = CreateBindableProperty("IsRefreshing", false);

        /// <summary>
        /// Defaults to null, whereas Title defaults to an empty string.
        /// </summary>
        [BindableObjectProperty(typeof(string))]
        public static readonly BindableProperty FooterTextProperty = CreateBindableProperty("FooterText", default(string?));
    }
}
