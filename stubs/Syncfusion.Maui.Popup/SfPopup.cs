// Stands in for Syncfusion.Maui.Popup.SfPopup: while IsOpen (or after Show) it builds its view (header title or
// HeaderTemplate, ContentTemplate, a footer with the accept and decline buttons) parented to itself, so
// bindings and resources reach it, though outside the page's visual tree, and lists itself in OpenPopups, where
// a host finds the views to show on top of the screen. The footer buttons are MAUI Buttons whose taps run Accept / Decline; Dismiss is a tap outside
// the popup (it closes unless StaysOpen). Every close raises Closing first, which may cancel it.
using System.ComponentModel;
using System.Windows.Input;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Popup;

/// <summary>
/// Builds a plain stack of header, content and footer buttons on open and lists it in OpenPopups
/// for a host to draw, where Syncfusion's SfPopup shows itself in its own overlay; taps arrive
/// through Accept, Decline and Dismiss, and every close can be cancelled through Closing.
/// </summary>
public enum PopupButtonAppearanceMode { OneButton, TwoButton }
public enum PopupAutoSizeMode { None, Height, Width, Both }

public class SfPopup : ContentView
{
    public static readonly BindableProperty IsOpenProperty = Create(nameof(IsOpen), typeof(bool), false, BindingMode.TwoWay);
    public static readonly BindableProperty HeaderTitleProperty = Create(nameof(HeaderTitle), typeof(string));
    public static readonly BindableProperty HeaderTemplateProperty = Create(nameof(HeaderTemplate), typeof(DataTemplate));
    public static readonly BindableProperty ContentTemplateProperty = Create(nameof(ContentTemplate), typeof(DataTemplate));
    public static readonly BindableProperty AcceptButtonTextProperty = Create(nameof(AcceptButtonText), typeof(string), "ACCEPT");
    public static readonly BindableProperty DeclineButtonTextProperty = Create(nameof(DeclineButtonText), typeof(string), "DECLINE");
    public static readonly BindableProperty AcceptCommandProperty = Create(nameof(AcceptCommand), typeof(ICommand));
    public static readonly BindableProperty DeclineCommandProperty = Create(nameof(DeclineCommand), typeof(ICommand));
    public static readonly BindableProperty AppearanceModeProperty = Create(nameof(AppearanceMode), typeof(PopupButtonAppearanceMode), PopupButtonAppearanceMode.OneButton);
    public static readonly BindableProperty AutoSizeModeProperty = Create(nameof(AutoSizeMode), typeof(PopupAutoSizeMode), PopupAutoSizeMode.None);
    public static readonly BindableProperty ShowHeaderProperty = Create(nameof(ShowHeader), typeof(bool), true);
    public static readonly BindableProperty ShowFooterProperty = Create(nameof(ShowFooter), typeof(bool), false);
    public static readonly BindableProperty ShowCloseButtonProperty = Create(nameof(ShowCloseButton), typeof(bool), false);
    public static readonly BindableProperty StaysOpenProperty = Create(nameof(StaysOpen), typeof(bool), false);
    public static readonly BindableProperty FooterHeightProperty = Create(nameof(FooterHeight), typeof(double), -1d);
    public static readonly BindableProperty PopupStyleProperty = Create(nameof(PopupStyle), typeof(PopupStyle));

    static BindableProperty Create(string name, Type type, object? defaultValue = null, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, type, typeof(SfPopup), defaultValue, mode,
            propertyChanged: name == nameof(IsOpen) ? (b, o, n) => ((SfPopup)b).OnIsOpenChanged((bool)n) : null);

    static readonly List<SfPopup> s_openPopups = [];

    /// <summary>The open popups, oldest first; a host shows each one's PopupView on top of the screen.</summary>
    public static IReadOnlyList<SfPopup> OpenPopups => s_openPopups;

    public SfPopup()
    {
        LicenseNotice.Validate();
        PopupStyle = new PopupStyle();
    }

    public event EventHandler<CancelEventArgs>? Closing;

    /// <summary>The view shown while the popup is open.</summary>
    public View? PopupView { get; private set; }

    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public string? HeaderTitle { get => (string?)GetValue(HeaderTitleProperty); set => SetValue(HeaderTitleProperty, value); }
    public DataTemplate? HeaderTemplate { get => (DataTemplate?)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
    public DataTemplate? ContentTemplate { get => (DataTemplate?)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
    public string? AcceptButtonText { get => (string?)GetValue(AcceptButtonTextProperty); set => SetValue(AcceptButtonTextProperty, value); }
    public string? DeclineButtonText { get => (string?)GetValue(DeclineButtonTextProperty); set => SetValue(DeclineButtonTextProperty, value); }
    public ICommand? AcceptCommand { get => (ICommand?)GetValue(AcceptCommandProperty); set => SetValue(AcceptCommandProperty, value); }
    public ICommand? DeclineCommand { get => (ICommand?)GetValue(DeclineCommandProperty); set => SetValue(DeclineCommandProperty, value); }
    public PopupButtonAppearanceMode AppearanceMode { get => (PopupButtonAppearanceMode)GetValue(AppearanceModeProperty); set => SetValue(AppearanceModeProperty, value); }
    public PopupAutoSizeMode AutoSizeMode { get => (PopupAutoSizeMode)GetValue(AutoSizeModeProperty); set => SetValue(AutoSizeModeProperty, value); }
    public bool ShowHeader { get => (bool)GetValue(ShowHeaderProperty); set => SetValue(ShowHeaderProperty, value); }
    public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
    public bool ShowCloseButton { get => (bool)GetValue(ShowCloseButtonProperty); set => SetValue(ShowCloseButtonProperty, value); }
    public bool StaysOpen { get => (bool)GetValue(StaysOpenProperty); set => SetValue(StaysOpenProperty, value); }
    public double FooterHeight { get => (double)GetValue(FooterHeightProperty); set => SetValue(FooterHeightProperty, value); }
    public PopupStyle PopupStyle { get => (PopupStyle)GetValue(PopupStyleProperty); set => SetValue(PopupStyleProperty, value); }

    /// <summary>
    /// isFullScreen is ignored here, whereas Syncfusion's Show(true) opens the popup over the whole
    /// screen.
    /// </summary>
    public void Show(bool isFullScreen = false) => IsOpen = true;

    /// <summary>The accept button's tap: runs AcceptCommand and closes.</summary>
    public void Accept() => Run(AcceptCommand);

    /// <summary>The decline button's tap: runs DeclineCommand and closes.</summary>
    public void Decline() => Run(DeclineCommand);

    /// <summary>A tap outside the popup: closes it unless StaysOpen.</summary>
    public void Dismiss()
    {
        if (!StaysOpen)
            IsOpen = false;
    }

    void Run(ICommand? command)
    {
        if (command?.CanExecute(null) == true)
            command.Execute(null);
        IsOpen = false;
    }

    void OnIsOpenChanged(bool isOpen)
    {
        if (isOpen)
        {
            if (PopupView != null)
                return;
            PopupView = BuildView();
            PopupView.Parent = this;
            SetInheritedBindingContext(PopupView, BindingContext);
            s_openPopups.Add(this);
        }
        else
        {
            if (PopupView == null)
                return;
            var closing = new CancelEventArgs();
            Closing?.Invoke(this, closing);
            if (closing.Cancel)
            {
                IsOpen = true;
                return;
            }
            PopupView.Parent = null;
            PopupView = null;
            s_openPopups.Remove(this);
        }
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (PopupView != null)
            SetInheritedBindingContext(PopupView, BindingContext);
    }

    View BuildView()
    {
        var style = PopupStyle;
        // Any AutoSizeMode other than None only drops the height request here, so the width is
        // never fitted to the content, unlike Syncfusion's Width and Both modes.
        var view = new VerticalStackLayout { Background = style.PopupBackground, HeightRequest = AutoSizeMode == PopupAutoSizeMode.None ? HeightRequest : -1 };
        if (ShowHeader)
        {
            var header = new Grid { Background = style.HeaderBackground };
            header.Add(HeaderTemplate?.CreateContent() as View ?? new Label
            {
                Text = HeaderTitle,
                TextColor = style.HeaderTextColor,
                FontSize = style.HeaderFontSize,
                FontAttributes = style.HeaderFontAttribute
            });
            if (ShowCloseButton)
                header.Add(new Button { Text = "✕", HorizontalOptions = LayoutOptions.End, Command = new Command(() => IsOpen = false) });
            view.Add(header);
        }
        if (ContentTemplate?.CreateContent() is View content)
            view.Add(content);
        if (ShowFooter && FooterHeight != 0)
        {
            var footer = new HorizontalStackLayout { Background = style.FooterBackground, HorizontalOptions = LayoutOptions.End };
            if (AppearanceMode == PopupButtonAppearanceMode.TwoButton)
                footer.Add(new Button { Text = DeclineButtonText, Background = style.DeclineButtonBackground, TextColor = style.DeclineButtonTextColor, Command = new Command(Decline) });
            footer.Add(new Button { Text = AcceptButtonText, Background = style.AcceptButtonBackground, TextColor = style.AcceptButtonTextColor, Command = new Command(Accept) });
            view.Add(footer);
        }
        return view;
    }
}
