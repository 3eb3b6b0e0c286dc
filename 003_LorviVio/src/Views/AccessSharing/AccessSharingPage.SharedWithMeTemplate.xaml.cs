/*
 * Builds, in code, the visual tree for one entry in the list of access shared with the current
 * user. Each item is an accordion item whose header shows the device name, owner, access type and
 * details, plus Accept and Reject buttons, and whose expandable content holds a Delete action. The
 * item's own properties drive the layout through bindings, and AcceptedByMe decides whether the
 * buttons or the delete action appear. Commands come from the page's view model through an
 * ancestor binding, and converters are looked up by key in the application resources.
 */
using MauiIcons.Material.Outlined;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorviVio.Controls.AccordionControls;
using LorviVio.Controls.TapLockButton;
using LorviVio.Enums;
using LorviVio.Resources.LanguageResources;
using LorviVio.ViewModels.AccessSharing;
using LorviVio.Views.AccessSharing.Components;
using Syncfusion.Maui.Accordion;

namespace LorviVio.Views.AccessSharing;

public partial class AccessSharingPage
{
    private sealed partial class eh
    {
        /// <summary>
        /// Returns a fresh accordion item on every call, so no controls are shared between entries
        /// in the list.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var accordionItem = new AccordionItem
            {
                StyleId = "AccordionItem",
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Colors.Transparent
            };

            var headerFrame = new AccordionFrame();
            // Once the entry is accepted, the frame itself lets taps pass through. Because
            // cascading is turned off, its children still receive input.
            headerFrame.SetBinding(VisualElement.InputTransparentProperty, new Binding("AcceptedByMe"));
            headerFrame.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.CascadeInputTransparentProperty, false);

            var headerStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 3d
            };

            var headerItem = new AccordionHeaderItem();
            headerItem.SetBinding(AccordionHeaderItem.LabelProperty, new Binding("DeviceName"));
            // The source here is the accordion item, not the entry's data, so the header's
            // expanded state follows the item's own expand and collapse.
            headerItem.SetBinding(AccordionHeaderItem.IsExpandedProperty, new Binding("IsExpanded", source: accordionItem));
            // Only accepted entries can be expanded, which matches the content frame being visible
            // only when AcceptedByMe is true.
            headerItem.SetBinding(AccordionHeaderItem.IsExpandableProperty, new Binding("AcceptedByMe"));
            headerItem.SetBinding(AccordionHeaderItem.WarningTextProperty, new Binding("AccessRevokedText"));
            headerStack.Children.Add(headerItem);

            var ownerItem = new AccordionInfoItem();
            ownerItem.SetValue(AccordionInfoItem.IconProperty, new MaterialOutlinedIcons?((MaterialOutlinedIcons)70));
            ownerItem.SetBinding(AccordionInfoItem.LabelProperty, new Binding("Owner.Name"));
            headerStack.Children.Add(ownerItem);

            var typeItem = new AccordionInfoItem();
            typeItem.SetValue(AccordionInfoItem.IconProperty, new MaterialOutlinedIcons?((MaterialOutlinedIcons)2150));
            // If the converter resource is not found, FindConverter returns null and the binding
            // applies no conversion to Type.
            typeItem.SetBinding(AccordionInfoItem.LabelProperty,
                new Binding("Type", BindingMode.OneWay, FindConverter("EnumDescriptionToLanguageResourceConverter")));
            headerStack.Children.Add(typeItem);

            var detailView = new AccessShareDetailView();
            detailView.SetBinding(AccessShareDetailView.AccessTypeProperty, new Binding("Type"));
            detailView.SetBinding(AccessShareDetailView.ShareDeviceTypeProperty, new Binding("ShareDeviceType"));
            detailView.SetBinding(AccessShareDetailView.CurrentTriggerCountProperty, new Binding("CurrentTriggerCount"));
            detailView.SetBinding(AccessShareDetailView.MaximumTriggerCountProperty, new Binding("MaximumTriggerCount"));
            detailView.SetBinding(AccessShareDetailView.StartTimeUtcProperty, new Binding("StartTimeUtc"));
            detailView.SetBinding(AccessShareDetailView.EndTimeUtcProperty, new Binding("EndTimeUtc"));
            detailView.SetBinding(AccessShareDetailView.TimeWindowObservableCollectionsProperty, new Binding("TimeWindowObservableCollections"));
            // This template always shows the trigger count, fixed here rather than bound.
            detailView.SetValue(AccessShareDetailView.ShowTriggerCountProperty, true);
            headerStack.Children.Add(detailView);

            var buttonGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)),
                ColumnSpacing = 15d,
                Margin = new Thickness(0d, 19d, 0d, 3d)
            };
            // The buttons show only while the share is not yet accepted, and this depends on the
            // InverseBoolConverter resource being registered.
            buttonGrid.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("AcceptedByMe", converter: FindConverter("InverseBoolConverter")));

            var acceptButton = new TapLockButton();
            acceptButton.SetValue(Grid.ColumnProperty, 0);
            acceptButton.SetValue(TapLockButton.TextProperty, LanguageResource.Accept);
            // The item's binding context is the shared entry, so the command is taken from the
            // page view model found up the tree. The parameter "." then passes the whole entry to
            // it.
            acceptButton.SetBinding(TapLockButton.CommandProperty,
                new Binding("AcceptSharedAccessTappedCommand", source: ViewModelSource()));
            acceptButton.SetBinding(TapLockButton.CommandParameterProperty, new Binding("."));
            acceptButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            acceptButton.SetValue(TapLockButton.ButtonTypeProperty, ButtonTypeEnum.Primary);
            buttonGrid.Children.Add(acceptButton);

            var rejectButton = new TapLockButton();
            rejectButton.SetValue(Grid.ColumnProperty, 1);
            rejectButton.SetValue(TapLockButton.TextProperty, LanguageResource.Reject);
            // Rejecting uses the same command as the Delete action further down, so both remove
            // the current user from the share.
            rejectButton.SetBinding(TapLockButton.CommandProperty,
                new Binding("DeleteMeFromSharedAccessCommand", source: ViewModelSource()));
            rejectButton.SetBinding(TapLockButton.CommandParameterProperty, new Binding("."));
            rejectButton.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            rejectButton.SetValue(TapLockButton.ButtonTypeProperty, ButtonTypeEnum.Secondary);
            buttonGrid.Children.Add(rejectButton);

            headerStack.Children.Add(buttonGrid);
            headerFrame.Content = headerStack;
            accordionItem.Header = headerFrame;

            var actionsFrame = new AccordionFrame
            {
                Padding = new Thickness(0d, 0d, 0d, 5d)
            };
            // This is the counterpart of the button grid's visibility: the delete action appears
            // only after the share is accepted.
            actionsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("AcceptedByMe"));

            var actionsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 15d
            };

            var deleteAction = new AccordionActionItem();
            // Like the header icons, the icon is set once, with no binding, and the label comes
            // from the language resources.
            deleteAction.SetValue(AccordionActionItem.IconProperty, new MaterialOutlinedIcons?((MaterialOutlinedIcons)529));
            deleteAction.SetValue(AccordionActionItem.LabelProperty, LanguageResource.Delete);
            deleteAction.SetBinding(AccordionActionItem.CommandProperty,
                new Binding("DeleteMeFromSharedAccessCommand", source: ViewModelSource()));
            deleteAction.SetBinding(AccordionActionItem.CommandParameterProperty, new Binding("."));
            actionsStack.Children.Add(deleteAction);

            actionsFrame.Content = actionsStack;

            // The actions frame is wrapped in a Grid before it becomes the accordion item's
            // content.
            var contentGrid = new Grid();
            contentGrid.Children.Add(actionsFrame);
            accordionItem.Content = contentGrid;

            return accordionItem;
        }

        /// <summary>
        /// Builds a new relative source that walks up the visual tree to the nearest BindingContext
        /// of type AccessSharingPageViewModel.
        /// </summary>
        private static RelativeBindingSource ViewModelSource()
        {
            return new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AccessSharingPageViewModel));
        }

        private static IValueConverter FindConverter(string key)
        {
            // Returns null when no application exists or the key is missing. It also returns null
            // when the stored value is not an IValueConverter, because of the "as" cast.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
            {
                return value as IValueConverter;
            }

            return null;
        }
    }
}
