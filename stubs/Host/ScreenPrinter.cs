// The phone's screen as text. Print (on the UI thread) writes the page's title and then every visible element in tree
// order, numbering each so that `tap N` and `type N TEXT` can reach it: labels, buttons, entries (text or placeholder),
// switches, check boxes, pickers, list items built from their templates, pull-to-refresh areas (a tap pulls). On top come the phone's dialogs (alerts,
// action sheets, prompts, permission prompts, the fingerprint prompt, the store's review dialog) and the open popups;
// while a dialog or popup is open the page beneath is listed without numbers. Below: toasts, the notification shade
// (`notification N`), and what the phone did outside the app since the last screen (notices).
using System.Runtime.CompilerServices;
using System.Text;
using CommunityToolkit.Maui.Alerts;
using Plugin.Fingerprint;
using Plugin.StoreReview;
using Shiny.Notifications;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Popup;

namespace Host;

/// <summary>A dialog of the phone; Answer is the index of the tapped choice, -1 when dismissed with back.</summary>
public sealed class HostDialog(string kind, string title, string message, IEnumerable<string> choices, bool hasText = false, string placeholder = null, string text = null)
{
    readonly TaskCompletionSource<int> _answer = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public string Kind => kind;
    public string Title => title;
    public string Message => message;
    public IReadOnlyList<string> Choices { get; } = choices.Where(c => c != null).ToList();
    public bool HasText => hasText;
    public string Placeholder => placeholder;
    public string Text { get; set; } = text;
    public Task<int> Answer => _answer.Task;
    internal void Complete(int choice) => _answer.TrySetResult(choice);
}

public sealed class ScreenPrinter
{
    sealed record Item(Action Tap, Action<string> Type, Element Element);

    readonly List<HostDialog> _dialogs = [];
    readonly List<string> _notices = [];
    readonly ConditionalWeakTable<ItemsView, List<(object Item, View View)>> _itemViews = new();
    List<Item> _items = [];
    Element _element;
    StringBuilder _out;
    bool _blocked;

    public Window Window { get; set; }

    public IReadOnlyList<HostDialog> Dialogs
    {
        get { lock (_dialogs) return _dialogs.ToList(); }
    }

    public Task<int> Show(HostDialog dialog)
    {
        lock (_dialogs) _dialogs.Add(dialog);
        return dialog.Answer;
    }

    public void Answer(HostDialog dialog, int choice)
    {
        lock (_dialogs) _dialogs.Remove(dialog);
        dialog.Complete(choice);
    }

    /// <summary>Screens the phone shows beside the app's (the home-screen widget, the car display), printed below the page.</summary>
    public List<Func<string>> Extras { get; } = [];

    /// <summary>Something the phone did outside the app; shown on the next screen.</summary>
    public void Notice(string text)
    {
        lock (_notices) _notices.Add(text);
    }

    /// <summary>The current page: the top modal page, else the window's page, inside its NavigationPage.</summary>
    public Page CurrentPage
    {
        get
        {
            var page = Window?.Page?.Navigation.ModalStack.LastOrDefault() ?? Window?.Page;
            while (page is NavigationPage navigationPage)
                page = navigationPage.CurrentPage;
            return page;
        }
    }

    public bool Tap(int number) => Run(number, item => item.Tap);
    public bool Type(int number, string text) => Run(number, item => item.Type == null ? null : () => item.Type(text));
    /// <summary>A long press or double tap on the list item that shows element N; a pull on the pull-to-refresh holding it.</summary>
    public bool Hold(int number) => Run(number, item => ListGesture(item, (list, index) => list.LongPressItem(index)));
    public bool DoubleTap(int number) => Run(number, item => ListGesture(item, (list, index) => list.DoubleTapItem(index)));
    /// <summary>Holds the list item that shows element N and drops it where the item that shows element M is.</summary>
    public bool Drag(int number, int onto)
    {
        int to = -1;
        return Run(onto, item => ListGesture(item, (_, index) => to = index)) && Run(number, item => ListGesture(item, (list, from) => list.DragItem(from, to)));
    }
    public bool Pull(int number) => Run(number, item => Ancestors(item.Element).OfType<Syncfusion.Maui.PullToRefresh.SfPullToRefresh>().FirstOrDefault() is { } refresh ? refresh.Pull : null);

    static Action ListGesture(Item item, Action<Syncfusion.Maui.ListView.SfListView, int> gesture) =>
        Ancestors(item.Element).OfType<Syncfusion.Maui.ListView.SfListView>().FirstOrDefault() is { } list
        && list.Items.ToList().IndexOf((item.Element as ContentView)?.Content?.BindingContext ?? item.Element.BindingContext) is var index and >= 0
            ? () => gesture(list, index) : null;

    static IEnumerable<Element> Ancestors(Element element)
    {
        for (; element != null; element = element.Parent)
            yield return element;
    }

    bool Run(int number, Func<Item, Action> action)
    {
        if (number < 1 || number > _items.Count || action(_items[number - 1]) is not { } run)
            return false;
        run();
        return true;
    }

    /// <summary>The back key on a dialog or popup: dismisses the top one. False when there is none.</summary>
    public bool Back()
    {
        if (Dialogs.LastOrDefault() is { } dialog)
            Answer(dialog, -1);
        else if (CrossFingerprint.PendingPrompt != null)
            CrossFingerprint.Answer(false);
        else if (CrossStoreReview.Shown != null)
            CrossStoreReview.Shown = null;
        else if (SfPopup.OpenPopups.LastOrDefault() is { } popup)
            popup.Dismiss();
        else
            return false;
        return true;
    }

    public string Print()
    {
        _out = new StringBuilder();
        _items = [];
        _element = null;
        var page = CurrentPage;
        _out.AppendLine($"=== {page?.Title} ===");
        if (LicenseNotice.IsShown)
            _out.AppendLine($"! {LicenseNotice.Text}");
        _blocked = false;
        foreach (var dialog in Dialogs)
            PrintDialog(dialog);
        if (CrossFingerprint.PendingPrompt is { } prompt)
        {
            Section($"fingerprint: {prompt.Title}");
            Line($"Label: {prompt.Reason}", 0);
            Line("Button: Touch the sensor", 0, () => CrossFingerprint.Answer(true));
            Line("Button: Touch with another finger", 0, () => CrossFingerprint.Answer(false));
        }
        if (CrossStoreReview.Shown != null)
        {
            Section("store review: Rate this app");
            Line("Button: Close", 0, () => CrossStoreReview.Shown = null);
        }
        _blocked = _items.Count > 0;
        foreach (var popup in SfPopup.OpenPopups.ToList())
        {
            Section("popup");
            Walk(popup.PopupView, 1, null);
            Line("(outside the popup)", 0, popup.Dismiss);
        }
        _blocked = _items.Count > 0;
        if (page != null)
        {
            Section("page");
            foreach (var toolbarItem in page.ToolbarItems)
                Line($"ToolbarItem: {toolbarItem.Text}", 0, () => ((IMenuItemController)toolbarItem).Activate());
            if (NavigationPage.GetTitleView(page) is { } titleView)
                Walk(titleView, 0, null);
            Walk(page, 0, null);
        }
        foreach (var extra in Extras)
            _out.Append(extra());
        foreach (var toast in Toast.Visible)
            _out.AppendLine($"── toast: {toast.Text}");
        var shown = SimulatedNotifications.Shown;
        if (shown.Count > 0)
            Section("notifications");
        for (var i = 0; i < shown.Count; i++)
        {
            var actions = shown[i].Channel.Actions.Select(a => a.Identifier).ToList();
            _out.AppendLine($"({i + 1}) {shown[i].Notification.Title}: {shown[i].Notification.Message}{(actions.Count > 0 ? $" [actions: {string.Join(", ", actions)}]" : "")}");
        }
        lock (_notices)
        {
            foreach (var notice in _notices)
                _out.AppendLine($"── phone: {notice}");
            _notices.Clear();
        }
        return _out.ToString();
    }

    void PrintDialog(HostDialog dialog)
    {
        Section($"{dialog.Kind}: {dialog.Title}");
        if (!string.IsNullOrEmpty(dialog.Message))
            Line($"Label: {dialog.Message}", 0);
        if (dialog.HasText)
            Line($"Entry: {(string.IsNullOrEmpty(dialog.Text) ? $"({dialog.Placeholder})" : dialog.Text)}", 0, null, text => dialog.Text = text);
        for (var i = 0; i < dialog.Choices.Count; i++)
        {
            var choice = i;
            Line($"Button: {dialog.Choices[i]}", 0, () => Answer(dialog, choice));
        }
    }

    void Section(string title) => _out.AppendLine($"── {title} ──");

    void Line(string text, int depth, Action tap = null, Action<string> type = null)
    {
        text = text?.ReplaceLineEndings(" ");
        if (_blocked)
        {
            _out.AppendLine($"{new string(' ', 2 * depth)}  -  {text}");
            return;
        }
        _items.Add(new Item(tap, type, _element));
        _out.AppendLine($"{new string(' ', 2 * depth)}[{_items.Count}] {text}");
    }

    void Walk(Element element, int depth, Action tap)
    {
        _element = element;
        if (element is VisualElement { IsVisible: false })
            return;
        Action own = null;
        if (element is View { IsEnabled: true, InputTransparent: false } view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } gesture)
            own = () => Tapped(gesture, view);
        tap = own ?? tap;
        if (element is Syncfusion.Maui.PullToRefresh.SfPullToRefresh pullable)
            Line("PullToRefresh: (tap to pull down)", depth++, pullable.Pull);
        switch (element)
        {
            case Label label:
                Line($"Label: {label.FormattedText?.ToString() ?? label.Text}", depth, tap);
                return;
            case Button button:
                Line($"Button: {button.Text}{Disabled(button)}", depth, button.IsEnabled ? ((IButtonController)button).SendClicked : null);
                return;
            case InputView input:
                var text = string.IsNullOrEmpty(input.Text) ? $"({input.Placeholder})"
                    : input is Entry { IsPassword: true } ? new string('•', input.Text.Length) : input.Text;
                Line($"{input.GetType().Name}: {text}{Disabled(input)}", depth, tap,
                    input.IsEnabled && !input.IsReadOnly ? t => input.Text = t : null);
                return;
            case Switch toggle:
                Line($"Switch: {(toggle.IsToggled ? "on" : "off")}{Disabled(toggle)}", depth, Transparent(toggle) ? tap : toggle.IsEnabled ? () => toggle.IsToggled = !toggle.IsToggled : null);
                return;
            case CheckBox box:
                Line($"CheckBox: {(box.IsChecked ? "[x]" : "[ ]")}{Disabled(box)}", depth, box.IsEnabled ? () => box.IsChecked = !box.IsChecked : null);
                return;
            case RadioButton radio:
                Line($"RadioButton: {(radio.IsChecked ? "(•)" : "( )")} {radio.Content}{Disabled(radio)}", depth, radio.IsEnabled ? () => radio.IsChecked = true : null);
                return;
            case Picker picker:
                Line($"Picker: {picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}{Disabled(picker)}", depth,
                    picker.IsEnabled ? () => Choose(picker) : null);
                return;
            case ActivityIndicator { IsRunning: true }:
                Line("ActivityIndicator: busy", depth, tap);
                return;
            case ActivityIndicator:
                return;
            case Image image:
                Line($"Image: {image.Source}", depth, tap);
                return;
            case ItemsView items:
                Items(items, depth, tap);
                return;
        }
        if (own != null)
            Line("Tappable:", depth++, own);
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().ToList())
            Walk(child, depth, tap);
    }

    async void Choose(Picker picker)
    {
        var choice = await Show(new HostDialog("picker", picker.Title, null, picker.Items));
        if (choice >= 0)
            picker.SelectedIndex = choice;
    }

    /// <summary>A touch on an input-transparent element (or inside a layout that cascades it) reaches what lies under it.</summary>
    static bool Transparent(Element element) =>
        Ancestors(element).OfType<VisualElement>().Any(v => v.InputTransparent && (v == element || v is not Layout { CascadeInputTransparent: false }));

    static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

    static void Tapped(TapGestureRecognizer gesture, View view) =>
        typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
            .Invoke(gesture, [view, null]);

    // A CollectionView's items, each built from its template as the platform list would and kept while its item stays
    // (no header, footer or empty view: the app sets none).
    void Items(ItemsView list, int depth, Action tap)
    {
        var items = list.ItemsSource?.Cast<object>().ToList() ?? [];
        var cache = _itemViews.GetOrCreateValue(list);
        var views = items.Select(item => cache.FirstOrDefault(c => Equals(c.Item, item)).View ?? Build(list, list.ItemTemplate, item)).ToList();
        foreach (var old in cache.Where(c => !views.Contains(c.View)))
            list.RemoveLogicalChild(old.View);
        cache.Clear();
        cache.AddRange(items.Zip(views));
        var selectable = list as SelectableItemsView;
        for (var i = 0; i < items.Count; i++)
        {
            var item = items[i];
            var selected = selectable != null && (Equals(selectable.SelectedItem, item) || selectable.SelectedItems?.Contains(item) == true);
            Action select = selectable is { SelectionMode: not SelectionMode.None } ? () => Select(selectable, item) : null;
            Line($"Item {i + 1}{(selected ? " (selected)" : "")}", depth, select ?? tap);
            Walk(views[i], depth + 1, select ?? tap);
        }
    }

    static View Build(ItemsView list, DataTemplate template, object item)
    {
        template = template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template;
        var content = template?.CreateContent();
        var view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
        view.BindingContext = item;
        list.AddLogicalChild(view);
        return view;
    }

    static void Select(SelectableItemsView list, object item)
    {
        if (list.SelectionMode == SelectionMode.Single)
            list.SelectedItem = item;
        else if (!list.SelectedItems.Remove(item))
            list.SelectedItems.Add(item);
    }
}
