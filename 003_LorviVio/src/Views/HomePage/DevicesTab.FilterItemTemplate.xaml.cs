/*
 * Builds each item's view in code: a vertical stack holding a small, non-bold label showing the
 * bound Description after translation, with a thin gray rule beneath it.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Enums;

namespace LorviVio.Views.HomePage;

public partial class DevicesTab : ContentView
{
	private sealed partial class DescriptionItemTemplate
	{
		internal object LoadDataTemplate()
		{
			VerticalStackLayout vsl = new VerticalStackLayout
			{
				VerticalOptions = LayoutOptions.Start
			};

			FixedFontSizeLabel obj = new FixedFontSizeLabel
			{
				HorizontalOptions = LayoutOptions.Start,
				AutomationId = "InboxDeviceNameLbl"
			};
			// The converter comes from application-wide resources, so that key must be registered
			// before any item is built.
			IValueConverter converter = (IValueConverter)Application.Current!.Resources["LanguageKeyToTranslationConverter"];
			obj.SetBinding(Label.TextProperty, new Binding("Description", converter: converter));
			obj.SetValue(FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Small);
			obj.SetValue(FixedFontSizeLabel.FontBoldProperty, false);
			vsl.Children.Add(obj);

			// A box one unit tall and 240 wide draws the divider under the text.
			BoxView obj2 = new BoxView
			{
				WidthRequest = 240.0,
				Color = Colors.Gray,
				HeightRequest = 1.0
			};
			vsl.Children.Add(obj2);

			return vsl;
		}
	}
}
