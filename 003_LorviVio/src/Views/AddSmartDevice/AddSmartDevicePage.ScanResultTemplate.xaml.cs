/*
 * Builds in code the list row for one scanned smart device: a ViewCell holding a rounded frame
 * around a three-column grid with a signal icon, name and description labels, and a stack of state
 * indicator images. The row's own bindings read the row's binding context. The tap command is
 * instead taken from the nearest ancestor whose binding context is an AddSmartDevicePageViewModel.
 * Styles and converters come from FindStaticResource, which searches parentValues before the
 * running application.
 */
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Enums;
using LorviVio.ViewModels.AddSmartDevice;

namespace LorviVio.Views.AddSmartDevice;

public partial class AddSmartDevicePage : ContentPage
{
    private sealed partial class SmartDeviceItemTemplate
    {
        /// <summary>
        /// Objects searched in array order for named resources. When null, only Application.Current
        /// is consulted.
        /// </summary>
        internal object[] parentValues;

        internal object LoadDataTemplate()
        {
            var signalImage = new Image
            {
                HeightRequest = 42,
                WidthRequest = 42,
                AutomationId = "ActualDeviceSignalImg"
            };
            signalImage.SetBinding(Image.SourceProperty, "SignalIcon");

            var signalLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Children = { signalImage }
            };
            Grid.SetColumn(signalLayout, 0);

            var nameLabel = new FixedFontSizeLabel
            {
                AutomationId = "ActualDeviceNameLbl"
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            // The style lookup throws KeyNotFoundException if "BlackWhite" exists in no searched
            // resource dictionary, so building the row fails.
            nameLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("BlackWhite"));
            nameLabel.SetValue(FixedFontSizeLabel.FontSizeProperty, FixedFontSizeEnum.Medium);

            var descriptionLabel = new FixedFontSizeLabel
            {
                AutomationId = "ActualDeviceDescriptionLbl"
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");

            var textLayout = new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { nameLabel, descriptionLabel }
            };
            Grid.SetColumn(textLayout, 1);

            // Only the image for the None state gets the tap gesture, so taps start an add only
            // while that indicator is visible.
            var addImage = CreateStateImage("add_operator_indicator.png", AddSmartDeviceStateEnum.None, "DranoNoRemoteLogoImg");
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(
                TapGestureRecognizer.CommandProperty,
                new Binding(
                    "SmartDeviceTappedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AddSmartDevicePageViewModel))));
            // "." binds the parameter to the whole binding context, so the command receives the
            // device item itself.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            addImage.GestureRecognizers.Add(tapGesture);

            var stateLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Children =
                {
                    addImage,
                    CreateStateImage("operator_adding_indicator.png", AddSmartDeviceStateEnum.Adding, "ActualDeviceAddingImg"),
                    CreateStateImage("operator_added_indicator.png", AddSmartDeviceStateEnum.Added, "ActualDeviceAddedImg"),
                    CreateStateImage("device_added_failed.png", AddSmartDeviceStateEnum.Failed, "ActualDeviceFailedImg")
                }
            };
            Grid.SetColumn(stateLayout, 2);

            // Column 0 is fixed at 75 and the two star columns share what is left equally. For
            // example, a 375-wide row minus 40 of padding minus 75 leaves 260, giving 130 each to
            // the text and state columns.
            var grid = new Grid
            {
                Padding = new Thickness(20),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(75) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { signalLayout, textLayout, stateLayout }
            };

            var frame = new Frame
            {
                Margin = new Thickness(16, 15, 16, 0),
                BorderColor = new Color(0.91764706f, 0.9254902f, 0.9411765f, 1f),
                CornerRadius = 13f,
                Content = grid
            };

            // The ViewCell is returned as object, so callers must cast it to the cell type they
            // expect.
            return new ViewCell
            {
                View = frame
            };
        }

        /// <summary>
        /// Creates one fixed-size indicator whose visibility follows the item's AddDeviceState.
        /// </summary>
        private Image CreateStateImage(string fileName, AddSmartDeviceStateEnum state, string automationId)
        {
            var image = new Image
            {
                Source = ImageSource.FromFile(fileName),
                HeightRequest = 60,
                WidthRequest = 60,
                AutomationId = automationId
            };
            // The image's own state value is passed as converterParameter, so the converter can
            // compare the bound state against it. This is how each indicator knows which state it
            // represents.
            image.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(
                    "AddDeviceState",
                    converter: (IValueConverter)FindStaticResource("EnumEqualityToIsVisibleConverter"),
                    converterParameter: state));
            return image;
        }

        private object FindStaticResource(string key)
        {
            if (parentValues != null)
            {
                // The first match wins, so earlier entries in parentValues override later ones.
                // Within one entry, a VisualElement's dictionary is checked before an
                // Application's.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var elementValue))
                    {
                        return elementValue;
                    }

                    if (parent is Application application && application.Resources.TryGetValue(key, out var parentAppValue))
                    {
                        return parentAppValue;
                    }
                }
            }

            // This fallback also runs when parentValues is non-null but none of its entries has
            // the key.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue;
            }

            // No default value is returned, so a missing key aborts template creation.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
