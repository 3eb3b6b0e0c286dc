/*
 * Builds the template that shows a selected device's description: a label bound to the item's
 * Description, translated through a resource converter and styled small, bold and in the Secondary
 * colour, stacked above a thin gray separator line. FindResource supplies both the converter and
 * the colour by key.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Enums;

namespace LorviVio.Views.HomePage
{
    public partial class DevicesTab : ContentView
    {
        private DataTemplate CreateDeviceDescriptionTemplate()
        {
            // The factory runs once for each templated item, so each item gets its own label and
            // separator instances.
            return new DataTemplate(() =>
            {
                var descriptionLabel = new FixedFontSizeLabel
                {
                    HorizontalOptions = LayoutOptions.Start,
                    AutomationId = "SelectedInboxDeviceNameLbl"
                };
                // The bound Description passes through the converter looked up by key, so the
                // label shows its translation rather than the raw value.
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description",
                    converter: (IValueConverter)FindResource("LanguageKeyToTranslationConverter")));
                descriptionLabel.SetValue(FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Small);
                descriptionLabel.SetValue(FixedFontSizeLabel.FontBoldProperty, true);
                descriptionLabel.SetValue(Label.TextColorProperty, FindResource("Secondary"));

                var separator = new BoxView
                {
                    WidthRequest = 240d,
                    HeightRequest = 1d,
                    Color = Colors.Gray
                };

                return new StackLayout
                {
                    Children = { descriptionLabel, separator }
                };
            });
        }

        private object FindResource(string key)
        {
            // The view's own resources are checked first, so they take precedence over application
            // resources that use the same key; null is returned when neither dictionary has the
            // key.
            if (Resources != null && Resources.TryGetValue(key, out var localValue))
                return localValue;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            return null;
        }
    }
}
