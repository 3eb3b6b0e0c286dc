/*
 * Row templates for SmartDeviceDetailPage: each LoadDataTemplate builds new controls on every
 * call. The action and notification templates bind their control to the whole row item and wrap it
 * in a ViewCell, while the header returns a bare label. Only the header template reads root, to
 * look up a style from the page.
 */
using Microsoft.Maui.Controls;
using LorviVio.Controls.ActionStatusFrame;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Controls.InboxMessage;
using LorviVio.Enums;
using LorviVio.Resources.LanguageResources;
using LorviVio.ViewModels.DeviceDetail;

namespace LorviVio.Views.DeviceDetail;

public partial class SmartDeviceDetailPage
{
    private sealed class ActionsHeaderTemplate
    {
        /// <summary>
        /// Must be set before LoadDataTemplate runs, because it is dereferenced for the style
        /// lookup.
        /// </summary>
        internal SmartDeviceDetailPage root;

        internal object LoadDataTemplate()
        {
            var titleLabel = new FixedFontSizeLabel
            {
                Text = LanguageResource.Actions,
                FontBold = true,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(5, 10, 5, 5),
                AutomationId = "ActionsTitleLbl"
            };
            titleLabel.SetValue(FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Large);
            // BlackWhite is resolved through the page's static resources when the header is built.
            titleLabel.SetValue(VisualElement.StyleProperty, root.LookupStaticResource("BlackWhite"));

            return titleLabel;
        }
    }

    private sealed class ActionItemTemplate
    {
        internal SmartDeviceDetailPage root;

        /// <summary>
        /// The card takes its layout from the view model's ActionStatusFrameLayoutControlTemplate;
        /// every action belongs to this device, so the device name is hidden.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var actionStatusFrame = new ActionStatusFrame();
            // The "." path passes the whole row item as the status model.
            actionStatusFrame.SetBinding(ActionStatusFrame.ActionStatusModelProperty, new Binding("."));
            actionStatusFrame.SetValue(ActionStatusFrame.ShowDeviceNameProperty, false);
            // Walks up to the nearest ancestor whose BindingContext is a
            // SmartDeviceDetailPageViewModel, so every card follows that view model's template
            // property.
            actionStatusFrame.SetBinding(TemplatedView.ControlTemplateProperty, new Binding(
                "ActionStatusFrameLayoutControlTemplate",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(SmartDeviceDetailPageViewModel))));

            // Wrapped in a ViewCell, unlike the header's bare label.
            return new ViewCell { View = actionStatusFrame };
        }
    }

    private sealed class NotificationItemTemplate
    {
        /// <summary>
        /// Not read by this template.
        /// </summary>
        internal SmartDeviceDetailPage root;

        /// <summary>
        /// Every message here is this device's, so the mail icon stands in for the device info.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The 12-unit bottom margin spaces consecutive messages.
            var inboxMessage = new InboxMessage
            {
                Margin = new Thickness(0, 0, 0, 12),
                ShowDeviceInfo = false
            };
            inboxMessage.SetBinding(InboxMessage.NotificationProperty, new Binding("."));

            return new ViewCell { View = inboxMessage };
        }
    }
}
