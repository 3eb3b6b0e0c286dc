/*
 * Builds, in code, the visual tree of the comfortable layout for an action status frame. The tree
 * is a rounded frame whose color, labels, spinner, result icon and images all bind to the
 * templated parent, mostly through its ActionStatusModel. Every binding goes through one local
 * helper that looks converters up by key in the application resources, so each named converter
 * must be registered there before the template loads. The model's State decides what shows in the
 * lower right: the spinner while pending, the icon once there is a result, or the type images
 * while idle. An IO state label sits over the columns at the bottom left.
 */
using MauiIcons.Core;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorviVio.Enums;

namespace LorviVio.Controls.ActionStatusFrame;

public partial class ActionStatusFrameControlTemplates : ResourceDictionary
{
	private sealed partial class baz
	{
		internal object LoadDataTemplate()
		{
			// Reads straight from Application.Current.Resources, so a current application must
			// exist and each key must already be present there.
			static object Resource(string key) => Application.Current.Resources[key];

			// Paths resolve on the templated parent, not the binding context. A null converterKey
			// means no converter; otherwise the resource is cast to IValueConverter, so a resource
			// of another type fails with an invalid cast when the template loads.
			static Binding FromTemplate(string path, string converterKey = null, object converterParameter = null, BindingMode mode = BindingMode.Default)
				=> new Binding(path, mode, converterKey == null ? null : (IValueConverter)Resource(converterKey), converterParameter, source: RelativeBindingSource.TemplatedParent);

			// InputTransparent keeps the frame from receiving touch input.
			Frame frame = new Frame
			{
				CornerRadius = 13f,
				Padding = new Thickness(10),
				Margin = new Thickness(5, 5, 5, 5),
				InputTransparent = true,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				BorderColor = Colors.Transparent
			};
			frame.SetBinding(VisualElement.BackgroundColorProperty, FromTemplate("ActionStatusModel.Type", "GsmActionTypeToActionFrameColorConverter"));
			// The height is fixed at 120, so the content has to fit inside it after the 10-unit
			// padding.
			frame.HeightRequest = 120;

			Grid contentGrid = new Grid
			{
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill
			};

			// The star widths split the free width 2.1 to 1.1. For example, 320 wide minus 3
			// spacing leaves 317, which gives about 208 for the first column and 109 for the
			// second.
			Grid columnsGrid = new Grid
			{
				VerticalOptions = LayoutOptions.Fill,
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition(new GridLength(2.1, GridUnitType.Star)),
					new ColumnDefinition(new GridLength(1.1, GridUnitType.Star))),
				ColumnSpacing = 3
			};

			VerticalStackLayout nameStack = new VerticalStackLayout
			{
				IsVisible = true,
				VerticalOptions = LayoutOptions.Start
			};
			Grid.SetColumn(nameStack, 0);
			// Spanning both columns lets long names run under the state area; stateGrid is added
			// later, so it is drawn on top.
			Grid.SetColumnSpan(nameStack, 2);

			FixedFontSizeLabel.FixedFontSizeLabel nameLabel = new FixedFontSizeLabel.FixedFontSizeLabel();
			nameLabel.SetBinding(Label.TextProperty, FromTemplate("ActionStatusModel.OperatorName"));
			nameLabel.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ShowDeviceName"));
			// The font size is derived from the operator name text, so it is recomputed whenever
			// the name changes.
			nameLabel.SetBinding(FixedFontSizeLabel.FixedFontSizeLabel.FontSizeProperty, FromTemplate("ActionStatusModel.OperatorName", "ActionFrameDeviceNameToFontSizeConverter", mode: BindingMode.OneWay));
			nameLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromArgb("#718C21"), Color.FromArgb("#A8DC7F"));
			nameLabel.AutomationId = "ComfortablNameLbl";
			nameStack.Children.Add(nameLabel);

			FixedFontSizeLabel.FixedFontSizeLabel actionNameLabel = new FixedFontSizeLabel.FixedFontSizeLabel();
			actionNameLabel.SetBinding(Label.TextProperty, FromTemplate("ActionStatusModel.Name", "LanguageKeyToTranslationConverter"));
			actionNameLabel.SetValue(Label.TextColorProperty, Resource("GrayStatusColor"));
			// The action name's size is a fixed Small value and is not bound.
			actionNameLabel.SetValue(FixedFontSizeLabel.FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Small);
			actionNameLabel.AutomationId = "ComfortableWithOperatorNameLbl";
			nameStack.Children.Add(actionNameLabel);

			columnsGrid.Children.Add(nameStack);

			Grid stateGrid = new Grid
			{
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.End
			};
			Grid.SetColumn(stateGrid, 1);

			ActivityIndicator activityIndicator = new ActivityIndicator();
			activityIndicator.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.State", "ActionFrameStateToIsPendingBoolConverter"));
			// IsRunning stays true, so only the visibility binding decides whether the spinner
			// shows.
			activityIndicator.IsRunning = true;
			activityIndicator.WidthRequest = 44;
			activityIndicator.HeightRequest = 44;
			activityIndicator.AutomationId = "ComfortableActionActIndctr";
			stateGrid.Children.Add(activityIndicator);

			MauiIcon resultIcon = new MauiIcon();
			resultIcon.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.State", "ActionFrameStateToIsResultBoolConverter"));
			resultIcon.SetBinding(MauiIcon.IconProperty, FromTemplate("ActionStatusModel.State", "ActionFrameStateToIconConverter"));
			resultIcon.SetBinding(MauiIcon.IconColorProperty, FromTemplate("ActionStatusModel.State", "ActionFrameStateToIconColorConverter"));
			resultIcon.SetValue(MauiIcon.IconSizeProperty, 44.0);
			resultIcon.HorizontalOptions = LayoutOptions.Center;
			resultIcon.VerticalOptions = LayoutOptions.Center;
			resultIcon.AutomationId = "ComfortableActionIcn";
			stateGrid.Children.Add(resultIcon);

			Grid idleGrid = new Grid
			{
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.End
			};
			// This grid's visibility gates both images, and each image also has its own type-based
			// visibility, so an image shows only when both conditions hold.
			idleGrid.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.State", "ActionFrameStateToIsIdlingBoolConverter"));

			Image actionImage = new Image();
			actionImage.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.Type", "ActionFrameTypeToIsGsmActionOrStatusConverter"));
			actionImage.SetBinding(Image.SourceProperty, FromTemplate("ActionStatusModel.MappedIconUri"));
			// The converter parameter passes the Comfortable layout, so the converter can choose
			// the icon size for this layout. The status image below uses the same parameter.
			actionImage.SetBinding(VisualElement.WidthRequestProperty, FromTemplate("ActionStatusModel.Type", "ActionFrameIsGsmToIconSizeConverter", ActionStatusFrameLayoutEnum.Comfortable));
			// The negative right and bottom margins push the image 3 units past the grid edge into
			// the frame padding.
			actionImage.Margin = new Thickness(0, 0, -3, -3);
			actionImage.VerticalOptions = LayoutOptions.End;
			actionImage.HorizontalOptions = LayoutOptions.End;
			actionImage.AutomationId = "CompactActionImg";
			idleGrid.Children.Add(actionImage);

			Image statusImage = new Image();
			statusImage.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.Type", "ActionFrameTypeToIsGsmStatusConverter"));
			statusImage.SetBinding(Image.SourceProperty, FromTemplate("ActionStatusModel.IconUri"));
			statusImage.SetBinding(VisualElement.WidthRequestProperty, FromTemplate("ActionStatusModel.Type", "ActionFrameIsGsmToIconSizeConverter", ActionStatusFrameLayoutEnum.Comfortable));
			statusImage.Margin = new Thickness(0, 0, -3, -3);
			statusImage.VerticalOptions = LayoutOptions.End;
			statusImage.HorizontalOptions = LayoutOptions.End;
			statusImage.AutomationId = "ComfortableStatusImg";
			idleGrid.Children.Add(statusImage);

			// The spinner, result icon and idle grid share one cell. The order they are added sets
			// their stacking order.
			stateGrid.Children.Add(idleGrid);
			columnsGrid.Children.Add(stateGrid);
			contentGrid.Children.Add(columnsGrid);

			// This label is added straight to contentGrid in the same cell as columnsGrid, so it
			// overlays the columns, anchored bottom-left.
			FixedFontSizeLabel.FixedFontSizeLabel ioStateLabel = new FixedFontSizeLabel.FixedFontSizeLabel();
			ioStateLabel.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.Type", "IsLatchingActionOrStatusConverter"));
			ioStateLabel.SetBinding(Label.TextProperty, FromTemplate("ActionStatusModel.IoStateDescription"));
			ioStateLabel.SetValue(FixedFontSizeLabel.FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Medium);
			ioStateLabel.VerticalOptions = LayoutOptions.End;
			ioStateLabel.HorizontalOptions = LayoutOptions.Start;
			ioStateLabel.AutomationId = "CompactIoStateDescriptionLbl";

			// The converter receives the values in the order the bindings are added: the
			// description first, then the on-state name.
			MultiBinding ioStateColorBinding = new MultiBinding
			{
				Converter = (IMultiValueConverter)Resource("StateDescriptionToStatusLabelColorConverter"),
				Mode = BindingMode.OneWay
			};
			ioStateColorBinding.Bindings.Add(FromTemplate("ActionStatusModel.IoStateDescription"));
			ioStateColorBinding.Bindings.Add(FromTemplate("ActionStatusModel.OnStateName"));
			ioStateLabel.SetBinding(Label.TextColorProperty, ioStateColorBinding);
			contentGrid.Children.Add(ioStateLabel);

			frame.Content = contentGrid;
			return frame;
		}
	}
}
