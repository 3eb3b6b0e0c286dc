/*
 * Builds the demo-mode popup content in code rather than XAML: a two-row grid holding a bold
 * description label above a Syncfusion list view. The list is bound to the DemoDevices property of
 * the inherited binding context and allows several devices to be selected at once. Styles are
 * resolved from page resources first, then application resources.
 */
using Microsoft.Maui.Controls.Internals;
using Syncfusion.Maui.ListView;

using FixedFontSizeLabel = LorviVio.Controls.FixedFontSizeLabel;
using LanguageResources = LorviVio.Resources.LanguageResources;

namespace LorviVio.Views.AddSmartDevice;

public partial class AddSmartDevicePage : ContentPage
{
    /// <summary>
    /// Row placement comes from Grid.RowProperty set on each child, so the order of the two Add
    /// calls does not decide where they appear.
    /// </summary>
    private Grid GenerateContent()
    {
        var mainGrid = GetMainGrid();

        var selectDeviceDescription = CreateSelectDeviceDescriptionLabel();
        var demoDevicesListView = CreateDemoDevicesListView();

        mainGrid.Children.Add(selectDeviceDescription);
        mainGrid.Children.Add(demoDevicesListView);

        return mainGrid;
    }

    private View CreateSelectDeviceDescriptionLabel()
    {
        var label = new FixedFontSizeLabel.FixedFontSizeLabel();
        label.SetValue(Grid.RowProperty, 0);
        label.SetValue(Label.TextProperty, LanguageResources.LanguageResource.SelectDeviceDescription);
        label.SetValue(FixedFontSizeLabel.FixedFontSizeLabel.FontBoldProperty, true);
        label.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
        label.SetValue(View.MarginProperty, new Thickness(5));
        // If "BlackWhite" is in neither dictionary, FindStaticResource returns null and the style
        // is set to null.
        label.SetValue(VisualElement.StyleProperty, FindStaticResource("BlackWhite"));
        label.SetValue(Element.AutomationIdProperty, "SelectDeviceDescriptionLbl");

        return label;
    }

    /// <summary>
    /// A page-level entry shadows an application-level one with the same key; returns null when
    /// neither holds the key or there is no current application.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        return null;
    }

    private View CreateDemoDevicesListView()
    {
        var listView = new SfListView();
        listView.SetValue(Grid.RowProperty, 1);
        // The path resolves against the list view's inherited BindingContext, so DemoDevices must
        // be a property of that object.
        listView.SetBinding(SfListView.ItemsSourceProperty, new Binding("DemoDevices"));
        listView.SetValue(SfListView.SelectionModeProperty, Syncfusion.Maui.ListView.SelectionMode.Multiple);
        // Each item gets a fixed height of 116 device-independent units.
        listView.SetValue(SfListView.ItemSizeProperty, 116d);
        listView.SetValue(SfListView.ItemSpacingProperty, new Thickness(5));
        listView.SetValue(Element.AutomationIdProperty, "DemoDevicesLstVw");

        var dataTemplate = DataTemplate();
        listView.SetValue(SfListView.ItemTemplateProperty, dataTemplate);

        return listView;
    }

    /// <summary>
    /// Builds a new grid on every call instead of reusing one.
    /// </summary>
    private object LoadDataTemplate()
    {
        return GenerateContent();
    }

    private Grid GetMainGrid()
    {
        var grid = new Grid();
        var scope = new NameScope();
        // Names registered inside the grid go into this separate scope, not the page's.
        NameScope.SetNameScope(grid, scope);

        grid.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
        grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        // A default RowDefinition is star-sized, so the list takes all the height left after the
        // auto-sized label row.
        grid.RowDefinitions.Add(new RowDefinition());

        return grid;
    }
}
