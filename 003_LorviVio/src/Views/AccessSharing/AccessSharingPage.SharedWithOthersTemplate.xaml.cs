/*
 * Builds in code the accordion entry for one access share given to others. The header sums up the
 * share and the expandable body holds the action buttons. Plain bindings resolve against the
 * entry's own binding context. Each action command is looked up on the ancestor
 * AccessSharingPageViewModel and gets the entry itself as its parameter. Converters come by key
 * through FindConverter, which searches the page's resources and then the application's. Which
 * actions are visible depends on ShowEditOptions and AccessRevoked.
 */
using Syncfusion.Maui.Accordion;

using LorviVio.Controls.AccordionControls;
using LorviVio.Resources.LanguageResources;
using LorviVio.ViewModels.AccessSharing;
using LorviVio.Views.AccessSharing.Components;
using MauiIcons.Material.Outlined;

namespace LorviVio.Views.AccessSharing;

public partial class AccessSharingPage : ContentPage
{
    /// <summary>
    /// Each call builds a new item tree, so no controls are shared between entries; only the
    /// converters found by key may be shared.
    /// </summary>
    AccordionItem AccordionControl()
    {
        var accordionItem = new AccordionItem
        {
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = Colors.Transparent
        };

        // Walks up the visual tree to the first ancestor whose BindingContext is an
        // AccessSharingPageViewModel, because the commands live on the page view model and not on
        // the per-share item.
        Binding ViewModelCommand(string path) =>
            new(path,
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext,
                    typeof(AccessSharingPageViewModel)));

        var headerItem = new AccordionHeaderItem();
        headerItem.SetBinding(AccordionHeaderItem.LabelProperty, new Binding("DeviceName"));
        // Its source is the accordion item, not the data, so the header follows the item's own
        // expanded state.
        headerItem.SetBinding(AccordionHeaderItem.IsExpandedProperty, new Binding("IsExpanded", source: accordionItem));
        headerItem.SetBinding(AccordionHeaderItem.WarningTextProperty, new Binding("AccessRevokedText"));

        var usersItem = new AccordionInfoItem
        {
            Icon = (MaterialOutlinedIcons)70
        };
        // If the converter key is found in neither resource dictionary, FindConverter returns null
        // and the binding has no converter.
        usersItem.SetBinding(AccordionInfoItem.LabelProperty,
            new Binding("Users",
                mode: BindingMode.OneWay,
                converter: FindConverter("SharedAccessUserModelsToUserSummaryConverter")));

        var typeItem = new AccordionInfoItem
        {
            Icon = (MaterialOutlinedIcons)2150
        };
        typeItem.SetBinding(AccordionInfoItem.LabelProperty,
            new Binding("Type",
                mode: BindingMode.OneWay,
                converter: FindConverter("EnumDescriptionToLanguageResourceConverter")));

        var detailView = new AccessShareDetailView
        {
            ShowTriggerCount = false
        };
        detailView.SetBinding(AccessShareDetailView.AccessTypeProperty, new Binding("Type"));
        detailView.SetBinding(AccessShareDetailView.ShareDeviceTypeProperty, new Binding("ShareDeviceType"));
        detailView.SetBinding(AccessShareDetailView.CurrentTriggerCountProperty, new Binding("MaximumTriggerCount"));
        detailView.SetBinding(AccessShareDetailView.MaximumTriggerCountProperty, new Binding("MaximumTriggerCount"));
        detailView.SetBinding(AccessShareDetailView.StartTimeUtcProperty, new Binding("StartTimeUtc"));
        detailView.SetBinding(AccessShareDetailView.EndTimeUtcProperty, new Binding("EndTimeUtc"));
        detailView.SetBinding(AccessShareDetailView.TimeWindowObservableCollectionsProperty, new Binding("TimeWindowObservableCollections"));

        // Input passes through the header content, so its child controls do not take taps aimed at
        // the accordion header.
        accordionItem.Header = new AccordionFrame
        {
            InputTransparent = true,
            Content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 3,
                Children =
                {
                    headerItem,
                    usersItem,
                    typeItem,
                    detailView
                }
            }
        };

        // Edit, resend, view and revoke are shown only while ShowEditOptions is true.
        var editItem = new AccordionActionItem
        {
            Icon = (MaterialOutlinedIcons)648,
            Label = LanguageResource.Edit
        };
        editItem.SetBinding(IsVisibleProperty, new Binding("ShowEditOptions"));
        editItem.SetBinding(AccordionActionItem.CommandProperty, ViewModelCommand("EditSharedAccessCommand"));
        // The "." path binds the whole share item, so the command receives the entry it was tapped
        // on.
        editItem.SetBinding(AccordionActionItem.CommandParameterProperty, new Binding("."));

        var resendItem = new AccordionActionItem
        {
            Icon = (MaterialOutlinedIcons)873,
            Label = LanguageResource.ResendInvite
        };
        resendItem.SetBinding(IsVisibleProperty, new Binding("ShowEditOptions"));
        resendItem.SetBinding(AccordionActionItem.CommandProperty, ViewModelCommand("SendWelcomeMessageTappedCommand"));
        resendItem.SetBinding(AccordionActionItem.CommandParameterProperty, new Binding("."));

        var viewItem = new AccordionActionItem
        {
            Icon = (MaterialOutlinedIcons)2138,
            Label = LanguageResource.View
        };
        viewItem.SetBinding(IsVisibleProperty, new Binding("ShowEditOptions"));
        viewItem.SetBinding(AccordionActionItem.CommandProperty, ViewModelCommand("ViewSharedAccessCommand"));
        viewItem.SetBinding(AccordionActionItem.CommandParameterProperty, new Binding("."));

        var logsItem = new AccordionActionItem
        {
            Icon = (MaterialOutlinedIcons)743,
            Label = LanguageResource.Logs
        };
        // Logs has no visibility binding, so it shows in every state.
        logsItem.SetBinding(AccordionActionItem.CommandProperty, ViewModelCommand("AccessLogsCommand"));
        logsItem.SetBinding(AccordionActionItem.CommandParameterProperty, new Binding("."));

        var revokeItem = new AccordionActionItem
        {
            Icon = (MaterialOutlinedIcons)264,
            Label = LanguageResource.Revoke,
            IsWarning = true
        };
        revokeItem.SetBinding(IsVisibleProperty, new Binding("ShowEditOptions"));
        revokeItem.SetBinding(AccordionActionItem.CommandProperty, ViewModelCommand("RevokeSharedAccessCommand"));
        revokeItem.SetBinding(AccordionActionItem.CommandParameterProperty, new Binding("."));

        var reinstateItem = new AccordionActionItem
        {
            Icon = (MaterialOutlinedIcons)1620,
            Label = LanguageResource.ReinstateSharedAccess
        };
        // Reinstate shows only when ShowEditOptions is false (inverted here) and AccessRevoked is
        // true (on the wrapping grid). For example, ShowEditOptions false with AccessRevoked false
        // shows Delete but hides Reinstate.
        reinstateItem.SetBinding(IsVisibleProperty,
            new Binding("ShowEditOptions", converter: FindConverter("InverseBoolConverter")));
        reinstateItem.SetBinding(AccordionActionItem.CommandProperty, ViewModelCommand("ReinstateSharedAccessCommand"));
        reinstateItem.SetBinding(AccordionActionItem.CommandParameterProperty, new Binding("."));

        var reinstateGrid = new Grid
        {
            Children =
            {
                reinstateItem
            }
        };
        // The grid carries the second condition, because the item's own IsVisible is already bound
        // to the inverted ShowEditOptions.
        reinstateGrid.SetBinding(IsVisibleProperty, new Binding("AccessRevoked"));

        var deleteItem = new AccordionActionItem
        {
            Icon = (MaterialOutlinedIcons)529,
            Label = LanguageResource.Delete
        };
        // Delete uses the same inverted flag, so it replaces the edit actions whenever
        // ShowEditOptions is false.
        deleteItem.SetBinding(IsVisibleProperty,
            new Binding("ShowEditOptions", converter: FindConverter("InverseBoolConverter")));
        deleteItem.SetBinding(AccordionActionItem.CommandProperty, ViewModelCommand("DeleteSharedAccessCommand"));
        deleteItem.SetBinding(AccordionActionItem.CommandParameterProperty, new Binding("."));

        accordionItem.Content = new AccordionFrame
        {
            Padding = new Thickness(0, 0, 0, 5),
            Content = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 15,
                Children =
                {
                    editItem,
                    resendItem,
                    viewItem,
                    logsItem,
                    revokeItem,
                    reinstateGrid,
                    deleteItem
                }
            }
        };

        return accordionItem;
    }

    /// <summary>
    /// Page resources are searched first, so a page-level key shadows an application-level one. A
    /// value that is found but is not an IValueConverter yields null, just as a missing key does.
    /// </summary>
    IValueConverter FindConverter(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value as IValueConverter;

        // Application.Current is checked first, so the application lookup is skipped when no
        // application instance exists.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value as IValueConverter;

        return null;
    }
}
