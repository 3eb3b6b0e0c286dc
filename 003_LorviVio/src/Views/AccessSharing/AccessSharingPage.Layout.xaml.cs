/*
 * Builds the access sharing page in code as two tabs inside a PageContainer whose loading state
 * binds to IsInitializing. The first tab wraps its list in pull-to-refresh, bound to
 * RefreshSharedWithMeCommand and PullToRefreshLoading. The second tab adds a floating Share button
 * bound to AddSharedAccessCommand, the same command as the placeholder's button, and shows it only
 * when the list is visible.
 */
using MauiIcons.Core;
using MauiIcons.Material.Outlined;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorviVio.Controls.EmptyListPlaceholder;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Controls.PageContainer;
using LorviVio.Controls.TapLockButton;
using LorviVio.Enums;
using LorviVio.Resources.LanguageResources;
using Syncfusion.Maui.Accordion;
using Syncfusion.Maui.Expander;
using Syncfusion.Maui.PullToRefresh;
using Syncfusion.Maui.TabView;

namespace LorviVio.Views.AccessSharing
{
    public partial class AccessSharingPage : ContentPage
    {
        /// <summary>
        /// Builds the page in code; both tabs bind to the same page context, and each list's
        /// placeholder uses the inverse of the list's visibility flag, so exactly one of them
        /// shows.
        /// </summary>
        private void InitializeComponent()
        {
            Title = LanguageResource.VisitorAccessSharingTitle;

            var pageContainer = new PageContainer();
            pageContainer.SetBinding(PageContainer.IsInitializingProperty, "IsInitializing");

            var tabView = new SfTabView
            {
                TabBarHeight = 50d
            };
            tabView.SetValue(SfTabView.IndicatorBackgroundProperty, GetResource("Secondary"));

            // Tab: shared with me
            var sharedWithMeTab = new SfTabItem
            {
                Header = LanguageResource.AccessSharingWithMe
            };
            sharedWithMeTab.SetAppThemeColor(SfTabItem.TextColorProperty, Colors.Black, Colors.White);

            var sharedWithMeFrame = new Frame
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(20d, 10d, 20d, 0d)
            };
            sharedWithMeFrame.SetAppThemeColor(
                VisualElement.BackgroundColorProperty,
                (Color)GetResource("SecondaryLightBackgroundColor"),
                (Color)GetResource("SecondaryDarkBackgroundColor"));

            var pullToRefresh = new SfPullToRefresh
            {
                TransitionMode = PullToRefreshTransitionType.Push,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                PullingThreshold = 100d,
                RefreshViewHeight = 30d,
                RefreshViewThreshold = 40d,
                RefreshViewWidth = 30d
            };
            pullToRefresh.SetValue(SfPullToRefresh.ProgressColorProperty, GetResource("Secondary"));
            pullToRefresh.SetBinding(SfPullToRefresh.RefreshCommandProperty, "RefreshSharedWithMeCommand");
            pullToRefresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, "PullToRefreshLoading");

            var sharedWithMeGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star))
            };

            var pullToRefreshHint = new HorizontalStackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 0d, 0d, 10d),
                Spacing = 12d
            };
            Grid.SetRow(pullToRefreshHint, 0);

            var pullToRefreshIcon = new MauiIcon
            {
                VerticalOptions = LayoutOptions.Center,
                IconColor = Colors.Gray,
                IconSize = 20d,
                AutomationId = "PullToRefreshIcn"
            };
            pullToRefreshIcon.SetValue(MauiIcon.IconProperty, MaterialOutlinedIcons.ListAlt);
            pullToRefreshHint.Children.Add(pullToRefreshIcon);

            var pullToRefreshLabel = new FixedFontSizeLabel
            {
                Text = LanguageResource.PullToRefresh,
                AutomationId = "PullToRefreshLbl"
            };
            pullToRefreshLabel.SetValue(FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Small);
            pullToRefreshHint.Children.Add(pullToRefreshLabel);

            sharedWithMeGrid.Children.Add(pullToRefreshHint);

            var sharedWithMeContent = new Grid
            {
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(sharedWithMeContent, 1);

            var sharedWithMePlaceholder = new EmptyListPlaceholder();
            sharedWithMePlaceholder.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding("ShowSharedWithMe", converter: (IValueConverter)GetResource("InverseBoolConverter")));
            sharedWithMePlaceholder.SetValue(EmptyListPlaceholder.IconProperty, MaterialOutlinedIcons.ListAlt);
            sharedWithMePlaceholder.SetValue(EmptyListPlaceholder.TitleProperty, LanguageResource.AccessSharingWithMe);
            sharedWithMePlaceholder.SetValue(EmptyListPlaceholder.DescriptionProperty, LanguageResource.NoDevicesSharedWithMe);
            sharedWithMeContent.Children.Add(sharedWithMePlaceholder);

            var sharedWithMeAccordion = new SfAccordion
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                ExpandMode = AccordionExpandMode.Multiple,
                ItemSpacing = 15d,
                HeaderIconPosition = ExpanderIconPosition.None,
                BackgroundColor = Colors.Transparent
            };
            sharedWithMeAccordion.SetBinding(VisualElement.IsVisibleProperty, "ShowSharedWithMe");
            sharedWithMeAccordion.SetBinding(BindableLayout.ItemsSourceProperty, "AccessesSharedWithMe");
            var sharedWithMeItemTemplate = new DataTemplate(new eh().LoadDataTemplate);
            sharedWithMeAccordion.SetValue(BindableLayout.ItemTemplateProperty, sharedWithMeItemTemplate);
            sharedWithMeContent.Children.Add(sharedWithMeAccordion);

            sharedWithMeGrid.Children.Add(sharedWithMeContent);
            pullToRefresh.PullableContent = sharedWithMeGrid;
            sharedWithMeFrame.Content = pullToRefresh;
            sharedWithMeTab.Content = sharedWithMeFrame;
            tabView.Items.Add(sharedWithMeTab);

            // Tab: shared with others
            var sharedWithOthersTab = new SfTabItem
            {
                Header = LanguageResource.AccessSharingWithOthers
            };
            sharedWithOthersTab.SetAppThemeColor(SfTabItem.TextColorProperty, Colors.Black, Colors.White);

            var sharedWithOthersGrid = new Grid();

            var sharedWithOthersFrame = new Frame
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(20d, 20d, 20d, 0d)
            };
            sharedWithOthersFrame.SetAppThemeColor(
                VisualElement.BackgroundColorProperty,
                (Color)GetResource("SecondaryLightBackgroundColor"),
                (Color)GetResource("SecondaryDarkBackgroundColor"));

            var sharedWithOthersContent = new Grid();

            var sharedWithOthersPlaceholder = new EmptyListPlaceholder();
            sharedWithOthersPlaceholder.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding("ShowSharedWithOthers", converter: (IValueConverter)GetResource("InverseBoolConverter")));
            sharedWithOthersPlaceholder.SetValue(EmptyListPlaceholder.IconProperty, MaterialOutlinedIcons.Devices);
            sharedWithOthersPlaceholder.SetValue(EmptyListPlaceholder.TitleProperty, LanguageResource.AccessSharingNoDevicesSharedWithOthers);
            sharedWithOthersPlaceholder.SetValue(EmptyListPlaceholder.DescriptionProperty, LanguageResource.ShareOneOfYourDevices);
            sharedWithOthersPlaceholder.SetValue(EmptyListPlaceholder.ButtonIconProperty, MaterialOutlinedIcons.Add);
            sharedWithOthersPlaceholder.SetValue(EmptyListPlaceholder.ButtonTextProperty, LanguageResource.Share);
            sharedWithOthersPlaceholder.SetBinding(EmptyListPlaceholder.ButtonCommandProperty, "AddSharedAccessCommand");
            sharedWithOthersContent.Children.Add(sharedWithOthersPlaceholder);

            var sharedWithOthersAccordion = new SfAccordion
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                ExpandMode = AccordionExpandMode.Multiple,
                ItemSpacing = 15d,
                HeaderIconPosition = ExpanderIconPosition.None,
                BackgroundColor = Colors.Transparent
            };
            sharedWithOthersAccordion.SetBinding(VisualElement.IsVisibleProperty, "ShowSharedWithOthers");
            sharedWithOthersAccordion.SetBinding(BindableLayout.ItemsSourceProperty, "AccessesSharedWithOthers");
            var sharedWithOthersItemTemplate = new DataTemplate(AccordionControl);
            sharedWithOthersAccordion.SetValue(BindableLayout.ItemTemplateProperty, sharedWithOthersItemTemplate);
            sharedWithOthersContent.Children.Add(sharedWithOthersAccordion);

            sharedWithOthersFrame.Content = sharedWithOthersContent;
            sharedWithOthersGrid.Children.Add(sharedWithOthersFrame);

            var shareButton = new TapLockButton
            {
                WidthRequest = 160d,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0d, 0d, 10d, 15d)
            };
            shareButton.SetBinding(TapLockButton.IsButtonVisibleProperty, "ShowSharedWithOthers");
            shareButton.SetValue(TapLockButton.TextProperty, LanguageResource.Share);
            shareButton.SetBinding(TapLockButton.CommandProperty, "AddSharedAccessCommand");
            shareButton.SetValue(TapLockButton.IconProperty, MaterialOutlinedIcons.Add);
            sharedWithOthersGrid.Children.Add(shareButton);

            sharedWithOthersTab.Content = sharedWithOthersGrid;
            tabView.Items.Add(sharedWithOthersTab);

            pageContainer.Content = tabView;
            Content = pageContainer;
        }

        private static object GetResource(string key)
        {
            // Throws if the key is absent from application resources, since the dictionary indexer
            // is used instead of a lookup.
            return Application.Current.Resources[key];
        }
    }
}
