/*
 * Builds themed Syncfusion popup dialogs and turns the user's answer into a result the caller can
 * await or receive through a callback. Each dialog captures the app's current light or dark theme,
 * fills header and content templates, and posts Show to the UI dispatcher. DisplayAlert,
 * DisplayAlertWithTextInput and DisplayAlertWithOTPStepper each store a TaskCompletionSource in a
 * field of their own and return its Task. Button commands, editor changes, PIN completion and
 * popup closing later complete that Task. SelectDevicePopup returns nothing; it reports the chosen
 * device through a callback and closes its own popup.
 */
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Controls.DeviceSelection;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using Syncfusion.Maui.Popup;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PINView.Maui;
using Prism.Commands;
using PINView.Maui.Helpers;
using InputKeyboardType = PINView.Maui.Helpers.InputKeyboardType;

namespace LorviVio.Services
{
    public class AlertService : IAlertService
    {
        /// <summary>
        /// Pending result of the latest DisplayAlert; CancelCommand and AcceptCommand complete
        /// whichever source this field holds when they run.
        /// </summary>
        TaskCompletionSource<bool>? _displayAlertTaskCompletionSource;
        /// <summary>
        /// Pending result of the latest DisplayAlertWithTextInput, completed by the accept or
        /// decline command of that popup.
        /// </summary>
        TaskCompletionSource<string>? _displayAlertWithTextInputTaskCompletionSource;
        /// <summary>
        /// Pending result of the latest DisplayAlertWithOTPStepper, completed by PIN entry or by
        /// that popup closing.
        /// </summary>
        TaskCompletionSource<string>? _displayAlertWithOtpStepperTaskCompletionSource;
        /// <summary>
        /// Last text typed into the input popup's Editor; it is reset when each dialog opens, so
        /// accepting without typing returns an empty string.
        /// </summary>
        string? _currentUserInput;

        /// <summary>
        /// Title of the latest stepper popup; PopupLayoutClosing compares a closing popup's
        /// HeaderTitle with it to tell whether it is that popup.
        /// </summary>
        string? _currentStepperTitle;
        /// <summary>
        /// PIN from the last completed entry, reset to empty each time a stepper opens.
        /// </summary>
        string? _currentPinUserInput;

        /// <summary>
        /// Creates and shows a Popup that allows the user to select between input
        /// </summary>
        /// <remarks>If cancelButtonText, "", it doesn't display cancel button</remarks>
        public async Task<bool> DisplayAlert(string title, string content, string okButtonText, string cancelButtonText, string? materialIconCodePoint = null)
        {

            // With no running application there is nothing to host a popup, so the alert resolves
            // at once as declined.
            if (Application.Current == null)
                return false;

            // The theme is read once, and the templates below capture it, so an open popup keeps
            // these colours even if the theme changes.
            var currentTheme = Application.Current.RequestedTheme;
            var popupLayout = new SfPopup();

            Color darkColor = Color.FromArgb("#ff272727");
            var darkBrush = new SolidColorBrush(darkColor);

            // Templates are factories: the popup calls them to build the header and content views.
            DataTemplate headerTemplate = new DataTemplate(() =>
            {
                var label = new FixedFontSizeLabel
                {
                    Text = title,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = currentTheme == AppTheme.Dark ? Colors.White : Colors.Black,
                    ForceFixedSize = true,
                    FontSize = FixedFontSizeEnum.Large,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(0, 10, 0, 0)
                  
                };
                return label;
            });

            DataTemplate contentTemplate = new DataTemplate(() =>
            {


                var stack = new StackLayout { Padding = new Thickness(10, 5, 10, 5) ,
                    BackgroundColor = currentTheme == AppTheme.Dark ? darkColor : Colors.White
                };
                var label = new FixedFontSizeLabel {
                    Text = content,
                    ForceFixedSize = true,
                    FontSize = FixedFontSizeEnum.Medium,
                    TextColor = currentTheme == AppTheme.Dark ? Colors.White : Colors.Black,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                stack.Add(label);
                return stack;
            });


            // Header, footer and both buttons share one background per theme, so the popup reads
            // as a single panel.
            popupLayout.PopupStyle.HeaderBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
			popupLayout.PopupStyle.FooterBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
            popupLayout.PopupStyle.AcceptButtonTextColor = Color.FromArgb("#ff82c341");
            popupLayout.PopupStyle.DeclineButtonTextColor = currentTheme == AppTheme.Dark ? Colors.White : Colors.Black;
            popupLayout.AcceptButtonText = okButtonText;
			popupLayout.PopupStyle.AcceptButtonBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
            popupLayout.PopupStyle.DeclineButtonBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
            popupLayout.PopupStyle.StrokeThickness = 0;
			popupLayout.PopupStyle.Stroke = Colors.Transparent;
            popupLayout.ShowCloseButton = false;
            popupLayout.ShowFooter = true;

            popupLayout.AutoSizeMode = PopupAutoSizeMode.Height;
            // Keeps the popup open when the user taps outside it, so the user answers through a
            // footer button.
            popupLayout.StaysOpen = true;
            
            // Only an exact empty string hides the cancel button; a null cancelButtonText is not
            // equal to string.Empty, so it still gives the two-button layout.
            if(cancelButtonText != string.Empty)
            {
                popupLayout.DeclineButtonText = cancelButtonText;
                popupLayout.AppearanceMode = PopupButtonAppearanceMode.TwoButton;
            }
            else
            {
                popupLayout.AppearanceMode = PopupButtonAppearanceMode.OneButton;
            }

            // Decline completes the shared alert task with false and accept with true, through the
            // two handlers below.
            popupLayout.DeclineCommand = new DelegateCommand(CancelCommand);
            popupLayout.AcceptCommand = new DelegateCommand(AcceptCommand);

            popupLayout.HeaderTemplate = headerTemplate;
            popupLayout.ContentTemplate = contentTemplate;

            // A fresh completion source for each call; it is assigned before the popup is shown so
            // a button press always finds it.
            _displayAlertTaskCompletionSource = new TaskCompletionSource<bool>();

            // Show is posted to the UI dispatcher, so callers may start the alert from any thread;
            // the await then resumes after a button completes the task.
            Application.Current.Dispatcher.Dispatch(() => popupLayout.Show(false));
            return await _displayAlertTaskCompletionSource.Task;
        }



        /// <summary>
        /// TrySetResult ignores later calls once the task has completed, so repeated presses cannot
        /// throw.
        /// </summary>
        void CancelCommand()
        {
            _displayAlertTaskCompletionSource?.TrySetResult(false);
        }

        void AcceptCommand()
        {
            _displayAlertTaskCompletionSource?.TrySetResult(true);
        }

        /// <summary>
        /// Creates and shows a Popup that allows the user to select a device from a list
        /// </summary>
        /// <param name="devices">The devices to choose from</param>
        /// <param name="itemSelected">Called with the device the user selected</param>
        public void SelectDevicePopup(List<OperatorModel> devices, Action<OperatorModel> itemSelected)
        {

            // Without a running application nothing is shown and itemSelected is never called.
            if (Application.Current == null)
                return;

            var currentTheme = Application.Current.RequestedTheme;
            var popupLayout = new SfPopup();


            // The cast requires both resources to exist and hold a Color; the brush is used only
            // in dark theme, while light theme uses white.
            var bgBrush = new SolidColorBrush((Color)(currentTheme == AppTheme.Dark ? Application.Current.Resources["SecondaryDarkBackgroundColor"] : Application.Current.Resources["SecondaryLightBackgroundColor"]));


            DataTemplate listTemplate = new DataTemplate(() =>
            {
                // The template copies the given list into a new ObservableCollection each time the
                // content view is built.
                var list = new DeviceSelectionList
                {
                    Devices = new ObservableCollection<OperatorModel>(devices),
                    Command = new DelegateCommand<OperatorModel>((selectedDevice) =>
                    {
                        // The callback runs before the close is dispatched; if the popup is closed
                        // in another way, itemSelected is not called.
                        itemSelected(selectedDevice);
                        Application.Current?.Dispatcher.Dispatch(() => popupLayout.IsOpen = false);
                    })
                };
                return list;
            });

            popupLayout.PopupStyle.CornerRadius = new CornerRadius(13);

            popupLayout.PopupStyle.FooterBackground = currentTheme == AppTheme.Dark ? bgBrush : Brush.White;
            popupLayout.PopupStyle.AcceptButtonTextColor = Color.FromArgb("#ff82c341");
            popupLayout.PopupStyle.DeclineButtonTextColor = currentTheme == AppTheme.Dark ? Colors.White : Colors.Black;
            popupLayout.AcceptButtonText = string.Empty;
            popupLayout.PopupStyle.AcceptButtonBackground = currentTheme == AppTheme.Dark ? bgBrush : Brush.White;
            popupLayout.PopupStyle.DeclineButtonBackground = currentTheme == AppTheme.Dark ? bgBrush : Brush.White;
            popupLayout.PopupStyle.StrokeThickness = 0;
            popupLayout.PopupStyle.Stroke = Colors.Transparent;
            popupLayout.ShowCloseButton = false;
            popupLayout.ShowFooter = false;
            // With header and footer hidden, the device list fills the popup, and its fixed height
            // of 500 applies instead of auto-sizing.
            popupLayout.ShowHeader=false;

            popupLayout.HeightRequest = 500;

            popupLayout.DeclineCommand = new DelegateCommand(CancelCommand);
            popupLayout.AcceptCommand = new DelegateCommand(AcceptCommand);

            popupLayout.ContentTemplate = listTemplate;

            if(Application.Current!=null)
                Application.Current.Dispatcher.Dispatch(() => popupLayout.Show(false));
        }

        /// <summary>
        /// Creates and shows a Popup that allows the user to input text along another input
        /// </summary>
        /// <remarks>If cancelButtonText, "", it doesn't display cancel button</remarks>
        public async Task<string> DisplayAlertWithTextInput(string title, string content, string okButtonText, string cancelButtonText)
        {
            // Without a running application the result is an empty string, the same value a cancel
            // gives.
            if (Application.Current == null)
                return "";

            var currentTheme = Application.Current.RequestedTheme;
            var popupLayout = new SfPopup();

            var darkBrush = new SolidColorBrush(Color.FromArgb("#ff272727"));
            var headerTemplate = new DataTemplate(() =>
            {
                var label = new Label
                {
                    Text = title,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = currentTheme == AppTheme.Dark ? Colors.White : Colors.Black,
                    FontSize = 18,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Padding = new Thickness(0, 10, 0, 0)
                };
                return label;
            });

            DataTemplate contentTemplate = new DataTemplate(() =>
            {
                StackLayout stackLayout = new StackLayout()
                {
                    Padding = new Thickness(10, 5, 10, 5),
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = currentTheme == AppTheme.Dark ? Color.FromArgb("#272727") : Colors.White
                };


                Label label = new Label
                {
                    Text = content,
                    FontSize = 16,
                    TextColor = currentTheme == AppTheme.Dark ? Colors.White : Colors.Black,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };

                stackLayout.Children.Add(label);

                // A new Editor is made each time the template builds; its TextChanged keeps
                // _currentUserInput current, and that value is returned on accept.
                var userInput = new Editor();
                userInput.TextChanged += UserInputTextChanged;
                stackLayout.Children.Add(userInput);

                return stackLayout;
            });


            popupLayout.PopupStyle.HeaderBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
			popupLayout.PopupStyle.FooterBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
            popupLayout.PopupStyle.AcceptButtonTextColor = Color.FromArgb("#ff82c341");
            popupLayout.PopupStyle.DeclineButtonTextColor = currentTheme == AppTheme.Dark ? Colors.White : Colors.Black;
            popupLayout.AcceptButtonText = okButtonText;
			popupLayout.PopupStyle.AcceptButtonBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
            popupLayout.PopupStyle.DeclineButtonBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
            popupLayout.PopupStyle.StrokeThickness = 0;
            popupLayout.PopupStyle.Stroke = Colors.Transparent;

            popupLayout.ShowCloseButton = false;
            popupLayout.ShowFooter = true;

            popupLayout.StaysOpen = true;

            if (cancelButtonText != string.Empty)
            {
                popupLayout.DeclineButtonText = cancelButtonText;
                popupLayout.AppearanceMode = PopupButtonAppearanceMode.TwoButton;
            }
            else
            {
                popupLayout.AppearanceMode = PopupButtonAppearanceMode.OneButton;
            }

            popupLayout.AutoSizeMode = PopupAutoSizeMode.Height;

            // Cancel completes with an empty string, so callers cannot tell a cancel from
            // accepting an empty editor.
            popupLayout.DeclineCommand = new DelegateCommand(CancelDisplayAlertWithTextInputCommand);
            popupLayout.AcceptCommand = new DelegateCommand(AcceptDisplayAlertWithTextInputCommand);

            popupLayout.HeaderTemplate = headerTemplate;
            popupLayout.ContentTemplate = contentTemplate;

            _currentUserInput = "";
            // The field is reset and the completion source replaced before Show, so the text and
            // result of an earlier dialog cannot leak into this one.
            _displayAlertWithTextInputTaskCompletionSource = new TaskCompletionSource<string>();
            Application.Current.Dispatcher.Dispatch(() => popupLayout.Show(false));
            return await _displayAlertWithTextInputTaskCompletionSource.Task;
        }

        void UserInputTextChanged(object? sender, TextChangedEventArgs e)
        {
            _currentUserInput = e.NewTextValue;
        }

        void CancelDisplayAlertWithTextInputCommand()
        {
            _displayAlertWithTextInputTaskCompletionSource?.TrySetResult("");
        }

        void AcceptDisplayAlertWithTextInputCommand()
        {
            // A null editor text is returned as an empty string, so the task always yields a
            // non-null string.
            _displayAlertWithTextInputTaskCompletionSource?.TrySetResult(_currentUserInput ?? "");
        }
        
        /// <summary>
        /// Creates and shows a Popup that has 4 number inputs
        /// </summary>
        public async Task<string> DisplayAlertWithOTPStepper(string title)
        {
            if (Application.Current == null)
            {
                return "";
            }


            // The title is stored so PopupLayoutClosing can recognise this popup, and the PIN is
            // cleared before a new entry starts.
            _currentStepperTitle = title;
            _currentPinUserInput = "";

            var currentTheme = Application.Current.RequestedTheme;

            Color darkColor = Color.FromArgb("#ff272727");
            var popupLayout = new SfPopup();
            // Masked numeric entry with four boxes; PINEntryCompleted reports the whole PIN once
            // the boxes are filled.
            var pinContent = new PINView.Maui.PINView
            {
                BoxShape = BoxShapeType.RoundCorner,
                PINLength = 4,
                Color = Color.FromArgb("#82C341"),
                BoxFocusColor = Color.FromArgb("#5C8400"),
                IsPassword = true,
                BoxSpacing=8,
                BoxSize = 60,
                PINInputType = InputKeyboardType.Numeric,
                BackgroundColor = currentTheme == AppTheme.Dark ? Color.FromArgb("#272727") : Colors.White
            };

            pinContent.FocusBox();

            pinContent.PINEntryCompleted += PinContentPinEntryCompletedHandler;

            pinContent.Margin = 15;

            pinContent.AutomationId = "PinView";

            // The template returns the single PINView built above, so the handler and focus calls
            // set here act on the view that is shown.
            DataTemplate contentTemplate = new DataTemplate(() =>
            {
                return pinContent;
            });


            var darkBrush = new SolidColorBrush(darkColor);
            popupLayout.PopupStyle.HeaderBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
            popupLayout.PopupStyle.FooterBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
            popupLayout.PopupStyle.PopupBackground = currentTheme == AppTheme.Dark ? darkBrush : Brush.White;
            popupLayout.PopupStyle.HeaderTextColor = Color.FromArgb("#82C341");
            popupLayout.PopupStyle.AcceptButtonTextColor = Color.FromArgb("#82C341");
            popupLayout.PopupStyle.DeclineButtonTextColor = currentTheme == AppTheme.Dark ? Colors.White : Colors.Black;

            popupLayout.ShowCloseButton = false;
            // With no footer there are no buttons; the task completes only from PIN entry or from
            // the popup closing.
            popupLayout.ShowFooter = false;

            popupLayout.HeaderTitle = title;

            popupLayout.PopupStyle.AcceptButtonBackground = currentTheme == AppTheme.Dark ? Color.FromArgb("#272727") : Colors.White;
            popupLayout.PopupStyle.DeclineButtonBackground = currentTheme == AppTheme.Dark ? Color.FromArgb("#272727") : Colors.White;
            popupLayout.PopupStyle.StrokeThickness = 0;
			popupLayout.PopupStyle.Stroke = Colors.Transparent;
            // Closing the popup without a PIN resolves the task with an empty string through this
            // handler.
            popupLayout.Closing += PopupLayoutClosing;

            popupLayout.AppearanceMode = PopupButtonAppearanceMode.OneButton;
            popupLayout.AutoSizeMode = PopupAutoSizeMode.Height;

            popupLayout.ContentTemplate = contentTemplate;

            _displayAlertWithOtpStepperTaskCompletionSource = new TaskCompletionSource<string>();

            // Focus is requested again after Show on the UI thread so that the first box takes
            // input when the popup appears.
            Application.Current.Dispatcher.Dispatch(() =>
            {
                popupLayout.Show(false);
                //Focus on the first box
                pinContent.FocusBox();
            });

            var result= await _displayAlertWithOtpStepperTaskCompletionSource.Task;

            // The popup is closed once a result exists; the Closing handler then runs too, but
            // TrySetResult("") is ignored because the task already completed. Example: entering
            // 1234 returns "1234", not "".
            Application.Current.Dispatcher.Dispatch(() => popupLayout.IsOpen = false);
            return result;
        }

        void PopupLayoutClosing(object? sender, CancelEventArgs e)
        {
            if (sender is not SfPopup popup)
                return;

            // HeaderTitle match: the stepper task completes with "" only when the closing popup's
            // title equals the title of the latest stepper call.
            if(popup.HeaderTitle == _currentStepperTitle)
            {
                _displayAlertWithOtpStepperTaskCompletionSource?.TrySetResult("");
            }

        }

        /// <summary>
        /// A null PIN is turned into an empty string; only the first completion counts, because
        /// TrySetResult ignores later calls.
        /// </summary>
        void PinContentPinEntryCompletedHandler(object? sender, PINCompletedEventArgs e)
        {
            _currentPinUserInput = e.PIN;
            _displayAlertWithOtpStepperTaskCompletionSource?.TrySetResult(_currentPinUserInput ?? "");
        }
    }
}
