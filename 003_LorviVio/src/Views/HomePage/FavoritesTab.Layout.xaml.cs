/*
 * Builds the favorites tab entirely in code. A PageContainer wraps a two-row grid holding two
 * frames. The favorites frame has a header, a two-column SfListView, an add button and a
 * more-options popup. The empty-state frame has a placeholder, and NoFavoritesAdded lets only one
 * of the two frames show. Every changing value arrives through a binding path resolved on the
 * tab's BindingContext, which the code here never sets, while styles and colours come from
 * application resources through FindResource. The constructor builds the tree first and only then
 * clears the stored swipe positions.
 */
using LorviVio.ViewModels.HomePage.Favorites;
using LorviVio.Helpers;
using LorviVio.Resources.LanguageResources;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ListView.Helpers;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Controls.PageContainer;
using LorviVio.Controls.TapLockButton;
using LorviVio.Controls.EmptyListPlaceholder;
using LorviVio.Enums;
using MauiIcons.Core;
using MauiIcons.Material.Outlined;
using CommunityToolkit.Maui.Behaviors;

namespace LorviVio.Views.HomePage;

public partial class FavoritesTab : ContentView
{
    // Track actions for index checks
    private bool HasFavoritesBeforeAction = false;
    private bool HasFavoritesAfterAction = false;
    
    // Store the AddFavorite command at page level for empty state
    public static Command? AddFavoriteCommand { get; set; }

	public FavoritesTab()
	{
		InitializeComponent();
        
        // Clear swipe positions from any previous session (this can happen after logout/login)
        // This ensures a fresh start and prevents stale swipe positions from affecting the new session
        SfListViewSwipeHelper.ClearAllItems();
	}

    /// <summary>
    /// Builds the view in code. The list frame and the empty-state frame bind to NoFavoritesAdded
    /// and its inverse, so exactly one of them is visible.
    /// </summary>
    private void InitializeComponent()
    {
        HorizontalOptions = LayoutOptions.Fill;
        VerticalOptions = LayoutOptions.Fill;

        var pageContainer = new PageContainer();
        pageContainer.SetBinding(PageContainer.IsInitializingProperty, "IsInitializing");

        var mainGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };

        // Favorites list, shown while favorites exist
        var favoritesFrame = new Frame
        {
            Padding = new Thickness(20, 15),
            VerticalOptions = LayoutOptions.Fill,
            AutomationId = "FavoritesTabItm"
        };
        favoritesFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoFavoritesAdded", converter: FindResource("InverseBoolConverter") as IValueConverter));
        favoritesFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, FindResource("SecondaryLightBackgroundColor") as Color, FindResource("SecondaryDarkBackgroundColor") as Color);

        var contentGrid = new Grid
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(new GridLength(40)),
                new RowDefinition(GridLength.Star)
            }
        };

        // Header with title and more options icon
        var headerLayout = new FlexLayout
        {
            Direction = FlexDirection.Row,
            JustifyContent = FlexJustify.SpaceBetween
        };
        Grid.SetRow(headerLayout, 0);

        var headingLabel = new FixedFontSizeLabel
        {
            Text = LanguageResource.Favorites,
            Style = FindResource("BlackWhite") as Style,
            AutomationId = "FavourtitesHeadingLbl"
        };
        headingLabel.SetValue(FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.XXLarge);
        headingLabel.SetValue(FixedFontSizeLabel.FontBoldProperty, true);
        headerLayout.Children.Add(headingLabel);

        var moreIcon = new MauiIcon
        {
            HorizontalOptions = LayoutOptions.End,
            Icon = MaterialOutlinedIcons.MoreVert,
            VerticalOptions = LayoutOptions.Center,
            IconSize = 30,
            AutomationId = "MoreIcn"
        };
        moreIcon.SetAppThemeColor(MauiIcon.IconColorProperty, Colors.Black, Colors.White);
        var moreTap = new TapGestureRecognizer();
        moreTap.SetBinding(TapGestureRecognizer.CommandProperty, "MoreTappedCommand");
        moreIcon.GestureRecognizers.Add(moreTap);
        headerLayout.Children.Add(moreIcon);

        contentGrid.Children.Add(headerLayout);

        // Favorites grid
        var favoritesScrollView = new ScrollView();
        Grid.SetRow(favoritesScrollView, 1);

        var favoritesListView = new SfListView
        {
            IsScrollingEnabled = false,
            VerticalOptions = LayoutOptions.Fill,
            SelectionMode = Syncfusion.Maui.ListView.SelectionMode.Multiple,
            Margin = new Thickness(-5, 0, -5, 0),
            FooterSize = 130,
            AutomationId = "FavouriteItemsLstVw",
            ItemsLayout = new Syncfusion.Maui.ListView.GridLayout { SpanCount = 2 }
        };
        favoritesListView.SetBinding(SfListView.ItemsSourceProperty, "Favorites");
        favoritesListView.SetBinding(SfListView.ItemSizeProperty, new Binding("ActionStatusFrameLayoutSetting", converter: FindResource("FrameLayoutTypeToFrameSizeConverter") as IValueConverter));

        var itemTappedBehavior = new EventToCommandBehavior<Syncfusion.Maui.ListView.ItemTappedEventArgs> { EventName = "ItemTapped" };
        itemTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ActionTappedCommand");
        favoritesListView.Behaviors.Add(itemTappedBehavior);

        var itemDoubleTappedBehavior = new EventToCommandBehavior<Syncfusion.Maui.ListView.ItemDoubleTappedEventArgs> { EventName = "ItemDoubleTapped" };
        itemDoubleTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "ActionDoubleTappedCommand");
        favoritesListView.Behaviors.Add(itemDoubleTappedBehavior);

        favoritesListView.ItemTemplate = CreateFavoriteItemTemplate();
        favoritesListView.FooterTemplate = FavoriteItemTemplate;

        favoritesScrollView.Content = favoritesListView;
        contentGrid.Children.Add(favoritesScrollView);

        // Add favorite button
        var addFavoriteButton = new TapLockButton
        {
            WidthRequest = 180,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.End,
            Margin = new Thickness(0, 20, 0, 0),
            AutomationId = "AddFavouriteBtn"
        };
        Grid.SetRow(addFavoriteButton, 1);
        addFavoriteButton.SetValue(TapLockButton.TextProperty, LanguageResource.AddFavoriteButton);
        addFavoriteButton.SetBinding(TapLockButton.IsTapLockedProperty, "AddFavoriteCommandTapLock.IsTapLocked");
        addFavoriteButton.SetBinding(TapLockButton.CommandProperty, "AddFavoriteCommand");
        addFavoriteButton.SetValue(TapLockButton.IconProperty, (MaterialOutlinedIcons?)MaterialOutlinedIcons.Add);
        contentGrid.Children.Add(addFavoriteButton);

        // More options popup with reorder and remove
        var moreOptionsFrame = new Frame
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Start,
            CornerRadius = 8,
            BorderColor = Colors.Gray
        };
        Grid.SetRow(moreOptionsFrame, 1);
        moreOptionsFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowMoreOptions");

        var moreOptionsLayout = new VerticalStackLayout();
        moreOptionsLayout.Children.Add(CreateMoreOptionRow("ReorderFavoritesTappedCommand", MaterialOutlinedIcons.SwapVert, "ReorderIcn", LanguageResource.Reorder, "ReorderLbl", "ReorderChevronIcn"));
        moreOptionsLayout.Children.Add(new BoxView
        {
            HeightRequest = 0.5,
            Color = Colors.Gray,
            Margin = new Thickness(5)
        });
        moreOptionsLayout.Children.Add(CreateMoreOptionRow("RemoveFavoritesTappedCommand", MaterialOutlinedIcons.Delete, "RemoveIcn", LanguageResource.Remove, "RemoveLbl", "RemoveChevronIcn"));

        moreOptionsFrame.Content = moreOptionsLayout;
        contentGrid.Children.Add(moreOptionsFrame);

        favoritesFrame.Content = contentGrid;
        mainGrid.Children.Add(favoritesFrame);

        // Empty state, shown when no favorites were added
        var noFavoritesFrame = new Frame
        {
            VerticalOptions = LayoutOptions.Fill
        };
        noFavoritesFrame.SetBinding(VisualElement.IsVisibleProperty, "NoFavoritesAdded");
        noFavoritesFrame.SetAppThemeColor(VisualElement.BackgroundColorProperty, FindResource("SecondaryLightBackgroundColor") as Color, FindResource("SecondaryDarkBackgroundColor") as Color);

        var noFavoritesPlaceholder = new EmptyListPlaceholder
        {
            AutomationId = "NoFavouritesAddedEmtLstPlHold"
        };
        noFavoritesPlaceholder.SetValue(EmptyListPlaceholder.ImageUriProperty, "no_favorites.png");
        noFavoritesPlaceholder.SetValue(EmptyListPlaceholder.TitleProperty, LanguageResource.NoFavoritesTitle);
        noFavoritesPlaceholder.SetValue(EmptyListPlaceholder.DescriptionProperty, LanguageResource.NoFavoritesDescription);
        noFavoritesPlaceholder.SetValue(EmptyListPlaceholder.ButtonTextProperty, LanguageResource.AddFavoriteButton);
        noFavoritesPlaceholder.SetValue(EmptyListPlaceholder.ButtonIconProperty, (MaterialOutlinedIcons?)MaterialOutlinedIcons.Add);
        noFavoritesPlaceholder.SetBinding(EmptyListPlaceholder.ButtonCommandProperty, "AddFavoriteCommand");

        noFavoritesFrame.Content = noFavoritesPlaceholder;
        mainGrid.Children.Add(noFavoritesFrame);

        pageContainer.Content = mainGrid;
        Content = pageContainer;
    }

    /// <summary>
    /// Builds one popup row with columns of 30, star and 80 units. The tap recognizer sits on the
    /// whole grid, so the entire row is tappable.
    /// </summary>
    private static Grid CreateMoreOptionRow(string commandPath, MaterialOutlinedIcons icon, string iconAutomationId, string text, string labelAutomationId, string chevronAutomationId)
    {
        // Three columns keep the icon, label and chevron aligned in both popup rows; the first and
        // last widths are fixed, so a 200-wide row leaves 200 - 30 - 80 = 90 units for the label.
        var optionGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(30)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(80))
            },
            Margin = new Thickness(5)
        };

        var optionTap = new TapGestureRecognizer();
        // The path resolves against the BindingContext inherited from the tab.
        optionTap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        optionGrid.GestureRecognizers.Add(optionTap);

        // At size 20 the icon fits inside the 30-wide first column, and Start keeps it flush left.
        var optionIcon = new MauiIcon
        {
            HorizontalOptions = LayoutOptions.Start,
            Icon = icon,
            VerticalOptions = LayoutOptions.Center,
            IconSize = 20,
            AutomationId = iconAutomationId
        };
        // Black under the light theme and White under the dark one, following the app theme when
        // it changes.
        optionIcon.SetAppThemeColor(MauiIcon.IconColorProperty, Colors.Black, Colors.White);
        Grid.SetColumn(optionIcon, 0);
        optionGrid.Children.Add(optionIcon);

        // The style comes from application resources; if the key is missing, Style is null and the
        // label keeps its default look.
        var optionLabel = new FixedFontSizeLabel
        {
            Text = text,
            VerticalOptions = LayoutOptions.Center,
            Style = FindResource("BlackWhite") as Style,
            AutomationId = labelAutomationId
        };
        optionLabel.SetValue(FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Body);
        Grid.SetColumn(optionLabel, 1);
        optionGrid.Children.Add(optionLabel);

        // End pushes the chevron to the right edge of the 80-wide column; its colour is read once
        // from the Primary resource and does not follow the app theme like the option icon does.
        var chevronIcon = new MauiIcon
        {
            HorizontalOptions = LayoutOptions.End,
            Icon = MaterialOutlinedIcons.ChevronRight,
            IconColor = FindResource("Primary") as Color,
            VerticalOptions = LayoutOptions.Center,
            IconSize = 20,
            AutomationId = chevronAutomationId
        };
        Grid.SetColumn(chevronIcon, 2);
        optionGrid.Children.Add(chevronIcon);

        return optionGrid;
    }

    /// <summary>
    /// Returns null when there is no Application or the key is missing. Callers cast with "as", so
    /// a missing resource becomes null rather than throwing.
    /// </summary>
    private static object? FindResource(string key)
    {
        // Only the application's resources are searched, never this view's or a parent page's own
        // Resources, so every key used above must be defined at application level.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return null;
    }
}
