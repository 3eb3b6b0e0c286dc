/*
 * Builds the compact card for an action status entirely in code: a rounded frame whose background,
 * icons, spinner, labels and margins all follow properties of the templated parent through named
 * converters. Every binding is made by FromTemplate, whose source is
 * RelativeBindingSource.TemplatedParent, so the tree shows data only once it is the content of a
 * control template. Converters are resolved by key through FindResource, first in this dictionary
 * and then in the application's resources. A missing key throws while the frame is being built, so
 * every converter key used here must be registered before CreateCompactActionStatusFrame runs.
 */
using System.Collections.Generic;
using MauiIcons.Core;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Enums;

namespace LorviVio.Controls.ActionStatusFrame;

public partial class ActionStatusFrameControlTemplates : ResourceDictionary
{
    /// <summary>
    /// Each call builds a fresh tree: rootGrid holds contentGrid, which has an icon column and a
    /// text column, plus the IO state description label layered over it. It then returns the frame
    /// with rootGrid as its content.
    /// </summary>
    private Frame CreateCompactActionStatusFrame()
    {
        // InputTransparent keeps the frame and its children from taking touches, so input passes
        // to whatever lies beneath the card.
        var frame = new Frame
        {
            CornerRadius = 13f,
            Padding = new Thickness(4, 3, 3, 3),
            Margin = new Thickness(5, 5, 5, 5),
            InputTransparent = true,
            HorizontalOptions = LayoutOptions.Fill,
            BorderColor = Colors.Transparent
        };
        frame.SetBinding(VisualElement.BackgroundColorProperty, FromTemplate("ActionStatusModel.Type", FindConverter("GsmActionTypeToActionFrameColorConverter")));
        frame.HeightRequest = 100;

        // rootGrid has no row or column definitions, so contentGrid and ioStateDescriptionLabel
        // share one cell, and End alignment puts the label at the bottom right over the content.
        var rootGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill
        };

        // Star columns split the width left after the 3 spacing in a 1.1 to 2.1 ratio; for
        // example, 323 wide leaves 320, giving 110 for the icon and 210 for the text.
        var contentGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(1.1, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(2.1, GridUnitType.Star))
            },
            ColumnSpacing = 3
        };
        contentGrid.SetBinding(View.MarginProperty, FromTemplate("ActionStatusModel.Type", FindConverter("IoStateDescriptionVisibleToMarginConverter")));

        // Spinner, result icon and idle grid are stacked in this one 54 by 54 cell; separate
        // converters on State decide which of them are visible.
        var iconGrid = new Grid
        {
            WidthRequest = 54,
            HeightRequest = 54,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(iconGrid, 0);

        var activityIndicator = new ActivityIndicator();
        activityIndicator.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.State", FindConverter("ActionFrameStateToIsPendingBoolConverter")));
        // The spinner is left running, and only its visibility binding decides whether it is seen.
        activityIndicator.IsRunning = true;
        activityIndicator.WidthRequest = 44;
        activityIndicator.HeightRequest = 44;
        activityIndicator.Margin = new Thickness(2);
        activityIndicator.AutomationId = "CompactActionActIndctr";
        iconGrid.Children.Add(activityIndicator);

        var resultIcon = new MauiIcon();
        resultIcon.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.State", FindConverter("ActionFrameStateToIsResultBoolConverter")));
        resultIcon.SetBinding(MauiIcon.IconProperty, FromTemplate("ActionStatusModel.State", FindConverter("ActionFrameStateToIconConverter")));
        resultIcon.SetBinding(MauiIcon.IconColorProperty, FromTemplate("ActionStatusModel.State", FindConverter("ActionFrameStateToIconColorConverter")));
        // A 44 icon plus 2 margin on each side fills the 54 cell exactly, the same as the spinner.
        resultIcon.SetValue(MauiIcon.IconSizeProperty, 44d);
        resultIcon.Margin = new Thickness(2);
        resultIcon.HorizontalOptions = LayoutOptions.Center;
        resultIcon.VerticalOptions = LayoutOptions.Center;
        resultIcon.AutomationId = "CompactActionIcn";
        iconGrid.Children.Add(resultIcon);

        // Idle content holds two images in one cell. The action image uses MappedIconUri and the
        // status image uses IconUri, each shown by its own converter on Type.
        var idleGrid = new Grid();
        idleGrid.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.State", FindConverter("ActionFrameStateToIsIdlingBoolConverter")));
        idleGrid.WidthRequest = 54;
        idleGrid.HeightRequest = 54;
        idleGrid.VerticalOptions = LayoutOptions.Center;
        idleGrid.HorizontalOptions = LayoutOptions.Center;

        var actionImage = new Image();
        actionImage.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.Type", FindConverter("ActionFrameTypeToIsGsmActionOrStatusConverter")));
        actionImage.SetBinding(Image.SourceProperty, FromTemplate("ActionStatusModel.MappedIconUri"));
        // Compact is passed as the converter parameter, so the converter picks sizes for this
        // layout and not another one.
        actionImage.SetBinding(VisualElement.WidthRequestProperty, FromTemplate("ActionStatusModel.Type", FindConverter("ActionFrameIsGsmToIconSizeConverter"), ActionStatusFrameLayoutEnum.Compact));
        actionImage.SetBinding(VisualElement.HeightRequestProperty, FromTemplate("ActionStatusModel.Type", FindConverter("ActionFrameIsGsmToIconSizeConverter"), ActionStatusFrameLayoutEnum.Compact));
        actionImage.Margin = new Thickness(5);
        actionImage.AutomationId = "CompactActionImg";
        idleGrid.Children.Add(actionImage);

        var statusImage = new Image();
        statusImage.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.Type", FindConverter("ActionFrameTypeToIsGsmStatusConverter")));
        statusImage.SetBinding(Image.SourceProperty, FromTemplate("ActionStatusModel.IconUri"));
        statusImage.SetBinding(VisualElement.WidthRequestProperty, FromTemplate("ActionStatusModel.Type", FindConverter("ActionFrameIsGsmToIconSizeConverter"), ActionStatusFrameLayoutEnum.Compact));
        statusImage.SetBinding(VisualElement.HeightRequestProperty, FromTemplate("ActionStatusModel.Type", FindConverter("ActionFrameIsGsmToIconSizeConverter"), ActionStatusFrameLayoutEnum.Compact));
        statusImage.Margin = new Thickness(5);
        idleGrid.Children.Add(statusImage);

        iconGrid.Children.Add(idleGrid);
        contentGrid.Children.Add(iconGrid);

        var withOperatorNameLayout = new VerticalStackLayout();
        withOperatorNameLayout.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ShowDeviceName"));
        Grid.SetColumn(withOperatorNameLayout, 1);
        withOperatorNameLayout.VerticalOptions = LayoutOptions.Center;
        withOperatorNameLayout.Margin = new Thickness(0, 0, 5, 0);

        var operatorNameLabel = new FixedFontSizeLabel.FixedFontSizeLabel();
        operatorNameLabel.SetBinding(Label.TextProperty, FromTemplate("ActionStatusModel.OperatorName"));
        // The font size is derived from the operator name text itself, one way from the source.
        operatorNameLabel.SetBinding(FixedFontSizeLabel.FixedFontSizeLabel.FontSizeProperty, FromTemplate("ActionStatusModel.OperatorName", FindConverter("ActionFrameDeviceNameToFontSizeConverter"), mode: BindingMode.OneWay));
        // The first color is used in the light theme and the second in the dark theme.
        operatorNameLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromArgb("#718C21"), Color.FromArgb("#A8DC7F"));
        operatorNameLabel.AutomationId = "CompactOperatorNameLbl";
        withOperatorNameLayout.Children.Add(operatorNameLabel);

        var withOperatorNameLabel = new FixedFontSizeLabel.FixedFontSizeLabel();
        withOperatorNameLabel.SetBinding(Label.TextProperty, FromTemplate("ActionStatusModel.Name", FindConverter("LanguageKeyToTranslationConverter")));
        withOperatorNameLabel.SetValue(FixedFontSizeLabel.FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Small);
        withOperatorNameLabel.AutomationId = "CompactWithOperatorNameLbl";
        withOperatorNameLayout.Children.Add(withOperatorNameLabel);

        contentGrid.Children.Add(withOperatorNameLayout);

        var withoutOperatorNameLayout = new VerticalStackLayout();
        withoutOperatorNameLayout.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ShowDeviceName", FindConverter("InverseBoolConverter")));
        Grid.SetColumn(withoutOperatorNameLayout, 1);
        withoutOperatorNameLayout.VerticalOptions = LayoutOptions.Center;
        withoutOperatorNameLayout.Margin = new Thickness(0, 0, 5, 0);

        var withoutOperatorNameLabel = new FixedFontSizeLabel.FixedFontSizeLabel();
        withoutOperatorNameLabel.SetBinding(Label.TextProperty, FromTemplate("ActionStatusModel.Name", FindConverter("LanguageKeyToTranslationConverter")));
        withoutOperatorNameLabel.SetValue(FixedFontSizeLabel.FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Medium);
        withoutOperatorNameLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromArgb("#718C21"), Color.FromArgb("#A8DC7F"));
        withoutOperatorNameLabel.AutomationId = "CompactWithoutOperatorNameLbl";
        withoutOperatorNameLayout.Children.Add(withoutOperatorNameLabel);

        contentGrid.Children.Add(withoutOperatorNameLayout);
        rootGrid.Children.Add(contentGrid);

        var ioStateDescriptionLabel = new FixedFontSizeLabel.FixedFontSizeLabel();
        ioStateDescriptionLabel.SetBinding(VisualElement.IsVisibleProperty, FromTemplate("ActionStatusModel.Type", FindConverter("IsLatchingActionOrStatusConverter")));
        ioStateDescriptionLabel.SetBinding(Label.TextProperty, FromTemplate("ActionStatusModel.IoStateDescription"));
        ioStateDescriptionLabel.SetValue(FixedFontSizeLabel.FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Medium);
        ioStateDescriptionLabel.VerticalOptions = LayoutOptions.End;
        ioStateDescriptionLabel.Margin = new Thickness(0, 0, 5, 3);
        ioStateDescriptionLabel.HorizontalOptions = LayoutOptions.End;
        ioStateDescriptionLabel.AutomationId = "CompactIoStateDescriptionLbl";
        // Text color depends on two source values, passed to the converter in this order: the
        // description and the on-state name. FindResource is used directly because FindConverter
        // casts to IValueConverter, not to IMultiValueConverter.
        ioStateDescriptionLabel.SetBinding(Label.TextColorProperty, new MultiBinding
        {
            Converter = (IMultiValueConverter)FindResource("StateDescriptionToStatusLabelColorConverter"),
            Mode = BindingMode.OneWay,
            Bindings =
            {
                FromTemplate("ActionStatusModel.IoStateDescription"),
                FromTemplate("ActionStatusModel.OnStateName")
            }
        });
        rootGrid.Children.Add(ioStateDescriptionLabel);

        frame.Content = rootGrid;
        return frame;
    }

    /// <summary>
    /// Binds relative to the templated parent rather than the BindingContext, so paths such as
    /// ActionStatusModel.Type resolve against the control that applies the template. Mode stays
    /// Default unless it is passed in.
    /// </summary>
    private static Binding FromTemplate(string path, IValueConverter converter = null, object converterParameter = null, BindingMode mode = BindingMode.Default)
    {
        return new Binding(path, mode, converter, converterParameter, source: RelativeBindingSource.TemplatedParent);
    }

    /// <summary>
    /// Any missing key or non-IValueConverter resource fails here at build time, as
    /// KeyNotFoundException or InvalidCastException.
    /// </summary>
    private IValueConverter FindConverter(string key)
    {
        return (IValueConverter)FindResource(key);
    }

    /// <summary>
    /// Entries in this dictionary win over application entries with the same key.
    /// </summary>
    private object FindResource(string key)
    {
        if (TryGetValue(key, out var value))
            return value;
        // If Application.Current is null, the null-conditional makes the comparison null == true,
        // which is false, so lookup falls through to the exception.
        if (Application.Current?.Resources.TryGetValue(key, out value) == true)
            return value;
        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
}
