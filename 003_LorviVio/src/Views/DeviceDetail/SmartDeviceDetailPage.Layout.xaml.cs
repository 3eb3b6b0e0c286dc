/*
 * Builds the device detail page in code: a title bar with image, name, share and settings icons,
 * and two tabs, one for actions and one for inbox messages. Controls bind by path to the page's
 * BindingContext and take colors through LookupStaticResource.
 */
using CommunityToolkit.Maui.Behaviors;
using MauiIcons.Core;
using MauiIcons.Material.Outlined;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorviVio.Controls.AccessSharing;
using LorviVio.Controls.Badges;
using LorviVio.Controls.EmptyListPlaceholder;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Controls.PageContainer;
using LorviVio.Controls.SelectionSnackbar;
using LorviVio.Controls.SmartDeviceStatusFrame;
using LorviVio.Enums;
using LorviVio.Resources.LanguageResources;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.PullToRefresh;
using Syncfusion.Maui.TabView;

namespace LorviVio.Views.DeviceDetail;

public partial class SmartDeviceDetailPage : ContentPage
{
    /// <summary>
    /// The header tap grid is added after tabView, so it sits over the tab bar and sends its tab
    /// enum to TabSelectedCommand.
    /// </summary>
    private void InitializeComponent()
    {
        this.SetBinding(TitleProperty, "Device.Name");
        AutomationId = "SmartDeviceDetailPageTtl";

        LinearGradientBrush CreateEdgeFadeBrush()
        {
            var brush = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0.5),
                EndPoint = new Point(1, 0.5)
            };

            var startStop = new GradientStop { Offset = 0f };
            startStop.SetAppThemeColor(GradientStop.ColorProperty, Colors.White, Colors.Black);
            brush.GradientStops.Add(startStop);

            brush.GradientStops.Add(new GradientStop { Color = new Color(0f, 0f, 0f, 0f), Offset = 0.8f });

            var endStop = new GradientStop { Offset = 0.95f };
            endStop.SetAppThemeColor(GradientStop.ColorProperty, Colors.White, Colors.Black);
            brush.GradientStops.Add(endStop);

            return brush;
        }

        // Title view
        var titleGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(43)),
                new ColumnDefinition(new GridLength(43))
            },
            VerticalOptions = LayoutOptions.Center
        };

        var deviceImage = new Image
        {
            Margin = new Thickness(1),
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Aspect = Aspect.AspectFill,
            AutomationId = "DeviceImg",
            Background = CreateEdgeFadeBrush()
        };
        deviceImage.SetBinding(Image.SourceProperty, "Device.ImageUri");

        var deviceImageFrame = new Frame
        {
            BorderColor = Colors.Transparent,
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            IsClippedToBounds = true,
            Content = deviceImage
        };
        titleGrid.Children.Add(deviceImageFrame);

        var fadeOverlayFrame = new Frame
        {
            IsVisible = true,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BorderColor = Colors.Transparent,
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            IsClippedToBounds = true,
            Background = CreateEdgeFadeBrush()
        };
        titleGrid.Children.Add(fadeOverlayFrame);

        var deviceNameLabel = new FixedFontSizeLabel
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start,
            AutomationId = "DeviceNameLbl"
        };
        Grid.SetColumn(deviceNameLabel, 0);
        deviceNameLabel.SetBinding(Label.TextProperty, "Device.Name");
        deviceNameLabel.SetValue(FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Large);
        deviceNameLabel.SetAppTheme<object>(Label.TextColorProperty, LookupStaticResource("Primary"), LookupStaticResource("Secondary"));
        titleGrid.Children.Add(deviceNameLabel);

        var shareIcon = new MauiIcon
        {
            VerticalOptions = LayoutOptions.Center,
            AutomationId = "DeviceShareIcn"
        };
        Grid.SetColumn(shareIcon, 1);
        shareIcon.SetBinding(VisualElement.IsVisibleProperty, "IsShareButtonVisible");
        shareIcon.SetValue(MauiIcon.IconProperty, MaterialOutlinedIcons.Share);
        shareIcon.SetValue(MauiIcon.IconSizeProperty, 26d);
        shareIcon.SetValue(MauiIcon.IconColorProperty, LookupStaticResource("Secondary"));
        var shareTap = new TapGestureRecognizer();
        shareTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShareTappedCommand");
        shareIcon.GestureRecognizers.Add(shareTap);
        titleGrid.Children.Add(shareIcon);

        var settingsIcon = new MauiIcon
        {
            VerticalOptions = LayoutOptions.Center,
            AutomationId = "DeviceSettingsIcn"
        };
        Grid.SetColumn(settingsIcon, 2);
        settingsIcon.SetValue(MauiIcon.IconProperty, MaterialOutlinedIcons.Settings);
        settingsIcon.SetValue(MauiIcon.IconSizeProperty, 26d);
        settingsIcon.SetValue(MauiIcon.IconColorProperty, LookupStaticResource("Secondary"));
        var settingsTap = new TapGestureRecognizer();
        settingsTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeviceSettingsTappedCommand");
        settingsIcon.GestureRecognizers.Add(settingsTap);
        titleGrid.Children.Add(settingsIcon);

        NavigationPage.SetTitleView(this, titleGrid);

        // Page content
        var pageContainer = new PageContainer();
        pageContainer.SetBinding(PageContainer.IsInitializingProperty, "IsInitializing");

        var contentGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill
        };

        var tabView = new SfTabView
        {
            TabBarHeight = 50
        };
        tabView.SetBinding(SfTabView.SelectedIndexProperty, "SelectedTabIndex");
        tabView.SetValue(SfTabView.IndicatorBackgroundProperty, LookupStaticResource("Secondary"));

        // Actions tab
        var actionsTab = new SfTabItem
        {
            Header = "Actions",
            AutomationId = "ActionsTabItm"
        };
        actionsTab.SetAppThemeColor(SfTabItem.TextColorProperty, Colors.Black, Colors.White);

        var actionsFrame = new Frame
        {
            Margin = new Thickness(0),
            Padding = new Thickness(0),
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill
        };
        actionsFrame.SetAppTheme<object>(VisualElement.BackgroundColorProperty, LookupStaticResource("SecondaryLightBackgroundColor"), Colors.Black);

        var actionsGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            },
            RowSpacing = 5,
            Padding = new Thickness(20, 10, 20, 0)
        };

        var statusStack = new VerticalStackLayout();
        Grid.SetRow(statusStack, 0);

        var statusGrid = new Grid();

        var statusFrame = new SmartDeviceStatusFrame
        {
            Margin = new Thickness(0, 12, 0, 0),
            AutomationId = "DeviceSmartStatFrm"
        };
        statusFrame.SetBinding(SmartDeviceStatusFrame.OverviewStatusTitleProperty, "DeviceStatus.Title");
        statusFrame.SetBinding(SmartDeviceStatusFrame.OverviewStatusImageUriProperty, "DeviceStatus.ImageUri");
        statusFrame.SetBinding(SmartDeviceStatusFrame.OverviewStatusDescriptionProperty, "OverviewStatusDescription");
        statusFrame.SetBinding(SmartDeviceStatusFrame.OverlayStatusListProperty, "OverlayStatusItems");
        statusGrid.Children.Add(statusFrame);

        var shareBadge = new AccessShareBadge
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(0, 0, 8, 0)
        };
        shareBadge.SetBinding(VisualElement.IsVisibleProperty, "Device.IsSharedDevice");
        statusGrid.Children.Add(shareBadge);

        statusStack.Children.Add(statusGrid);

        var accessShareSummary = new AccessShareSummary
        {
            TranslationY = -8,
            HorizontalOptions = LayoutOptions.Fill,
            HeightRequest = 70,
            VerticalOptions = LayoutOptions.End
        };
        accessShareSummary.SetBinding(VisualElement.IsVisibleProperty, "ShowSharedAccessSummary");
        accessShareSummary.SetValue(AccessShareSummary.IsDockedProperty, true);
        accessShareSummary.SetBinding(AccessShareSummary.SharedAccessProperty, "SharedAccess");
        accessShareSummary.SetBinding(AccessShareSummary.IsExpiredProperty,
            new Binding("IsSharedDeviceValid", converter: (IValueConverter)LookupStaticResource("InverseBoolConverter")));
        statusStack.Children.Add(accessShareSummary);

        actionsGrid.Children.Add(statusStack);

        var actionsRefresh = new SfPullToRefresh
        {
            TransitionMode = PullToRefreshTransitionType.Push
        };
        Grid.SetRow(actionsRefresh, 1);
        actionsRefresh.SetValue(SfPullToRefresh.ProgressColorProperty, LookupStaticResource("Secondary"));
        actionsRefresh.SetBinding(SfPullToRefresh.RefreshCommandProperty, "RefreshDeviceConfigurationCommand");
        actionsRefresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, "DeviceConfigurationRefreshing");

        var actionsListView = new SfListView
        {
            Margin = new Thickness(-5, 0, -5, 0),
            VerticalOptions = LayoutOptions.Fill,
            SelectionMode = Syncfusion.Maui.ListView.SelectionMode.Multiple,
            FooterSize = 130,
            AutomationId = "DeviceActionsLstVw",
            ItemsLayout = new Syncfusion.Maui.ListView.GridLayout { SpanCount = 2 }
        };
        Grid.SetRow(actionsListView, 1);
        actionsListView.SetBinding(SfListView.ItemSizeProperty,
            new Binding("ActionStatusFrameLayoutSetting", converter: (IValueConverter)LookupStaticResource("FrameLayoutTypeToFrameSizeConverter")));
        actionsListView.SetBinding(SfListView.ItemsSourceProperty, "DeviceActions");

        var actionTappedBehavior = new EventToCommandBehavior<Syncfusion.Maui.ListView.ItemTappedEventArgs> { EventName = "ItemTapped" };
        actionTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ActionTappedCommand");
        actionsListView.Behaviors.Add(actionTappedBehavior);

        var actionHoldBehavior = new EventToCommandBehavior<Syncfusion.Maui.ListView.ItemLongPressEventArgs> { EventName = "ItemLongPress" };
        actionHoldBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ActionHoldCommand");
        actionsListView.Behaviors.Add(actionHoldBehavior);

        var actionDoubleTappedBehavior = new EventToCommandBehavior<Syncfusion.Maui.ListView.ItemDoubleTappedEventArgs> { EventName = "ItemDoubleTapped" };
        actionDoubleTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ActionDoubleTappedCommand");
        actionsListView.Behaviors.Add(actionDoubleTappedBehavior);

        var actionsHeaderTemplate = new ActionsHeaderTemplate { root = this };
        actionsListView.HeaderTemplate = new DataTemplate(actionsHeaderTemplate.LoadDataTemplate);

        var actionItemTemplate = new ActionItemTemplate { root = this };
        actionsListView.ItemTemplate = new DataTemplate(actionItemTemplate.LoadDataTemplate);

        actionsRefresh.PullableContent = actionsListView;
        actionsGrid.Children.Add(actionsRefresh);

        actionsFrame.Content = actionsGrid;
        actionsTab.Content = actionsFrame;
        tabView.Items.Add(actionsTab);

        // Inbox tab
        var inboxTab = new SfTabItem
        {
            Header = "Inbox",
            AutomationId = "InboxTabItm"
        };
        inboxTab.SetAppThemeColor(SfTabItem.TextColorProperty, Colors.Black, Colors.White);

        var inboxGrid = new Grid();

        var notificationsFrame = new Frame
        {
            Margin = new Thickness(10, 10, 10, 0),
            CornerRadius = 10,
            Padding = new Thickness(12),
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill
        };
        notificationsFrame.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("NoMessages", converter: (IValueConverter)LookupStaticResource("InverseBoolConverter")));

        var notificationsListView = new SfListView
        {
            VerticalOptions = LayoutOptions.Fill,
            AutoFitMode = Syncfusion.Maui.ListView.AutoFitMode.DynamicHeight,
            SelectionMode = Syncfusion.Maui.ListView.SelectionMode.Multiple,
            LoadMoreOption = Syncfusion.Maui.ListView.LoadMoreOption.Auto,
            Margin = new Thickness(0),
            FooterSize = 130,
            AutomationId = "NotificationsLstVw"
        };
        notificationsListView.SetBinding(SfListView.ItemsSourceProperty, "Notifications");
        notificationsListView.SetBinding(SfListView.LoadMoreCommandProperty, "InboxLoadMoreCommand");

        var notificationLongPressBehavior = new EventToCommandBehavior<Syncfusion.Maui.ListView.ItemLongPressEventArgs> { EventName = "ItemLongPress" };
        notificationLongPressBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NotificationLongPressCommand");
        notificationsListView.Behaviors.Add(notificationLongPressBehavior);

        var notificationTappedBehavior = new EventToCommandBehavior<Syncfusion.Maui.ListView.ItemTappedEventArgs> { EventName = "ItemTapped" };
        notificationTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "NotificationTappedCommand");
        notificationsListView.Behaviors.Add(notificationTappedBehavior);

        var notificationItemTemplate = new NotificationItemTemplate { root = this };
        notificationsListView.ItemTemplate = new DataTemplate(notificationItemTemplate.LoadDataTemplate);

        notificationsFrame.Content = notificationsListView;
        inboxGrid.Children.Add(notificationsFrame);

        var noMessagesFrame = new Frame
        {
            Margin = new Thickness(10, 10, 10, 0),
            CornerRadius = 10,
            Padding = new Thickness(12),
            VerticalOptions = LayoutOptions.Fill
        };
        noMessagesFrame.SetBinding(VisualElement.IsVisibleProperty, "NoMessages");
        noMessagesFrame.SetAppTheme<object>(VisualElement.BackgroundColorProperty, LookupStaticResource("SecondaryLightBackgroundColor"), LookupStaticResource("SecondaryDarkBackgroundColor"));

        var noMessagesPlaceholder = new EmptyListPlaceholder();
        noMessagesPlaceholder.SetValue(EmptyListPlaceholder.ImageUriProperty, "no_messages.png");
        noMessagesPlaceholder.SetValue(EmptyListPlaceholder.TitleProperty, LanguageResource.NoMessages);
        noMessagesFrame.Content = noMessagesPlaceholder;
        inboxGrid.Children.Add(noMessagesFrame);

        var selectionSnackbar = new SelectionSnackbar
        {
            TranslationY = 15
        };
        selectionSnackbar.SetBinding(VisualElement.IsVisibleProperty, "IsSelectionModeActive");
        selectionSnackbar.SetBinding(SelectionSnackbar.IsAllSelectedProperty, "IsAllSelected");
        selectionSnackbar.SetBinding(SelectionSnackbar.SelectionCountProperty, "NotificationSelectionCount");
        selectionSnackbar.SetBinding(SelectionSnackbar.CloseCommandProperty, "CloseSelectionSnackbarCommand");
        selectionSnackbar.SetBinding(SelectionSnackbar.DeleteCommandProperty, "DeleteNotificationsCommand");
        selectionSnackbar.SetBinding(SelectionSnackbar.SelectAllCommandProperty, "SelectAllNotificationsCommand");
        inboxGrid.Children.Add(selectionSnackbar);

        inboxTab.Content = inboxGrid;
        tabView.Items.Add(inboxTab);

        contentGrid.Children.Add(tabView);

        // Tab header tap areas
        var tabHeaderGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            },
            HeightRequest = 50,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start
        };

        var actionsTabArea = new Grid();
        Grid.SetColumn(actionsTabArea, 0);
        var actionsTabTap = new TapGestureRecognizer
        {
            CommandParameter = SmartDeviceDetailTabEnum.Actions
        };
        actionsTabTap.SetBinding(TapGestureRecognizer.CommandProperty, "TabSelectedCommand");
        actionsTabArea.GestureRecognizers.Add(actionsTabTap);
        tabHeaderGrid.Children.Add(actionsTabArea);

        var inboxTabArea = new Grid();
        Grid.SetColumn(inboxTabArea, 1);
        var inboxTabTap = new TapGestureRecognizer
        {
            CommandParameter = SmartDeviceDetailTabEnum.Inbox
        };
        inboxTabTap.SetBinding(TapGestureRecognizer.CommandProperty, "TabSelectedCommand");
        inboxTabArea.GestureRecognizers.Add(inboxTabTap);

        var unreadBadge = new NotificationCountBadge
        {
            Margin = new Thickness(70, 18, 0, 0)
        };
        unreadBadge.SetBinding(NotificationCountBadge.NotificationCountProperty, "UnreadNotificationCount");
        inboxTabArea.Children.Add(unreadBadge);
        tabHeaderGrid.Children.Add(inboxTabArea);

        contentGrid.Children.Add(tabHeaderGrid);

        pageContainer.Content = contentGrid;
        Content = pageContainer;
    }

    private object LookupStaticResource(string key)
    {
        // Keys defined on the page take precedence over application-wide ones.
        if (Resources.TryGetValue(key, out var value))
            return value;

        // Yields null when no Application exists.
        return Application.Current?.Resources[key];
    }
}
