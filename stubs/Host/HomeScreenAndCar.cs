// What the phone shows beside the app: its home screen with the app's widget, and a car display (Android Auto)
// connected to the app's car app service. Inputs: `widget` places the app's widget on the home screen (a tall one,
// room for eight favourites) and `widget N` taps its element N; `car` connects a car (the car app service makes a
// session, whose first screen the display shows), `car N` taps the car screen's element N (`car doubletap N` twice
// in a row), `car back` goes back.
// Both are printed below the page once there; car toasts are notices.
using System.Text;
using Android.Appwidget;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using _Microsoft.Android.Resource.Designer;
using Action = System.Action;

namespace Host;

public sealed class HomeScreenAndCar
{
    const int WidgetId = 1;
    readonly PhoneHost _host;
    readonly List<Action> _widgetTaps = [];
    readonly List<Action> _carTaps = [];
    Screen _carRoot;

    public HomeScreenAndCar(PhoneHost host, Dictionary<string, Action<string[]>> commands)
    {
        _host = host;
        commands["widget"] = args => _host.Dispatcher.Invoke(() =>
        {
            if (args.Length > 0)
                Tap(_widgetTaps, args[0], "widget");
            else
                PlaceWidget();
        });
        commands["car"] = args => _host.Dispatcher.Invoke(() =>
        {
            if (args.Length == 0)
                ConnectCar();
            else if (args[0] == "back")
                _carRoot?.ScreenManager.Pop();
            else if (args[0] == "doubletap")
                for (var i = 0; i < 2; i++)
                    Tap(_carTaps, args[1], "car");
            else
                Tap(_carTaps, args[0], "car");
        });
        host.Screen.Extras.Add(PrintWidget);
        host.Screen.Extras.Add(PrintCar);
        Java.Interop.JavaCalls.Called += call =>
        {
            if (call.Type == "androidx/car/app/CarToast" && call.Name.StartsWith("show"))
                host.Screen.Notice($"car toast: {call.Arguments[0]}");
        };
    }

    void Tap(List<Action> taps, string number, string what)
    {
        var n = int.Parse(number);
        if (n < 1 || n > taps.Count)
            _host.Screen.Notice($"nothing to tap on the {what} at {n}");
        else
            taps[n - 1]();
    }

    static Type AppType(string name) => typeof(LorviVio.MauiProgram).Assembly.GetType(name, true);

    static ComponentName WidgetProvider => new(Android.App.Application.Context, Java.Lang.Class.FromType(AppType("LorviVio.Platforms.Android.Widget.WidgetProvider")).Name);

    void PlaceWidget()
    {
        var manager = AppWidgetManager.GetInstance(Android.App.Application.Context);
        if (manager.GetPlaced(WidgetId) == null)
        {
            manager.BindAppWidgetIdIfAllowed(WidgetId, WidgetProvider);
            manager.GetPlaced(WidgetId).Options.PutInt("appWidgetMaxHeight", 420);
        }
        var intent = new Intent(Android.App.Application.Context, AppType("LorviVio.Platforms.Android.Widget.WidgetProvider"))
            .SetAction(AppWidgetManager.ActionAppwidgetUpdate)
            .PutExtra(AppWidgetManager.ExtraAppwidgetIds, new[] { WidgetId });
        Android.App.Application.Context.SendBroadcast(intent);
    }

    string PrintWidget()
    {
        _widgetTaps.Clear();
        if (AppWidgetManager.GetInstance(Android.App.Application.Context).GetPlaced(WidgetId) is not { } placed)
            return "";
        Dictionary<int, RemoteViews.ViewState> views;
        lock (placed.Views)
            views = placed.Views.ToDictionary(v => v.Key, v => v.Value);
        RemoteViews.ViewState View(string name) =>
            typeof(ResourceConstant.Id).GetField(name)?.GetValue(null) is int id && views.TryGetValue(id, out var state) ? state : null;
        bool Shown(string name, bool byDefault) => View(name)?.Visibility is { } visibility ? visibility == ViewStates.Visible : byDefault;
        var text = new StringBuilder("── widget ──\n");
        foreach (var status in new[] { "gate_actionbar_label", "status_txt_id" })
            if (!string.IsNullOrEmpty(View(status)?.Text))
                text.AppendLine($"Status: {View(status).Text}");
        if (Shown("loading_layout_id", false))
            text.AppendLine("(busy)");
        if (Shown("no_favorites_layout_id", false))
        {
            text.AppendLine($"{View("no_favorites_text_id")?.Text}: {View("start_adding_first_favorite_text_id")?.Text}");
            if (View("add_favorites_id")?.OnClick is { } add)
            {
                _widgetTaps.Add(add.Send);
                text.AppendLine($"{{{_widgetTaps.Count}}} Button: {View("add_favorites_id").Text}");
            }
        }
        if (!Shown("trigger_grid_id", true))
            return text.ToString();
        for (var slot = 1; slot <= 8; slot++)
        {
            if (View($"trigger_{slot}_id") is not { OnClick: { } tap } || !Shown($"trigger_{slot}_id", true))
                continue;
            var status = new[] { "progress", "init", "success", "fail", "cancelled", "touch" }.FirstOrDefault(s => Shown($"action_{slot}_{s}_id", false));
            _widgetTaps.Add(tap.Send);
            text.AppendLine($"{{{_widgetTaps.Count}}} {View($"action_{slot}_name_id")?.Text} · {View($"operator_{slot}_name_id")?.Text}{(status != null ? $" [{status}]" : "")}");
        }
        return text.ToString();
    }

    /// <summary>The drawable's name (an icon-only car action).</summary>
    static string Icon(CarIcon icon) =>
        typeof(ResourceConstant.Drawable).GetFields().FirstOrDefault(f => f.GetValue(null) is int id && id == icon?.Icon?.ResId)?.Name is { } name ? $"({name})" : "";

    /// <summary>
    /// The harness pushes the screen returned by OnCreateScreen onto the ScreenManager itself, a
    /// step the Car App Library takes on its own when a session starts.
    /// </summary>
    void ConnectCar()
    {
        var service = (CarAppService)Activator.CreateInstance(AppType("LorviVio.Platforms.Android.AndroidAuto.Services.AndroidAutoCarAppService"), true);
        var session = service.OnCreateSession();
        _carRoot = session.OnCreateScreen(new Intent());
        _carRoot.ScreenManager.Push(_carRoot);
    }

    string PrintCar()
    {
        _carTaps.Clear();
        if (_carRoot?.ScreenManager.Top is not { } screen)
            return "";
        var template = screen.OnGetTemplate();
        var text = new StringBuilder("── car ──\n");
        void Line(string line, System.Action tap)
        {
            if (tap != null)
            {
                _carTaps.Add(tap);
                line = $"{{{_carTaps.Count}}} {line}";
            }
            text.AppendLine(line);
        }
        void Act(AndroidX.Car.App.Model.Action action, string where)
        {
            if (action == null)
                return;
            if (action.Kind == "BACK")
                Line($"{where}: Back", () => screen.ScreenManager.Pop());
            else if (action.Kind != "APP_ICON")
                Line($"{where}: {(string.IsNullOrEmpty(action.Title) ? Icon(action.Icon) : action.Title)}", action.OnClickListener is { } listener ? listener.OnClick : null);
        }
        void List(ItemList list)
        {
            if (list == null)
                return;
            if (list.Items.Count == 0 && list.NoItemsMessage != null)
                Line(list.NoItemsMessage, null);
            foreach (var item in list.Items)
                switch (item)
                {
                    case Row row:
                        Line($"Row: {row.Title}{string.Concat(row.Texts.Select(t => " · " + t))}", row.OnClickListener is { } r ? r.OnClick : null);
                        break;
                    case GridItem grid:
                        Line($"Grid item: {grid.Title}{(grid.Text != null ? " · " + grid.Text : "")}", grid.OnClickListener is { } g ? g.OnClick : null);
                        break;
                }
        }
        switch (template)
        {
            case ListTemplate list:
                text.AppendLine($"Title: {list.Title}");
                Act(list.HeaderAction, "Header");
                List(list.SingleList);
                foreach (var action in list.ActionStrip?.Actions ?? [])
                    Act(action, "Action");
                break;
            case GridTemplate grid:
                text.AppendLine($"Title: {grid.Title}");
                Act(grid.HeaderAction, "Header");
                List(grid.SingleList);
                foreach (var action in grid.ActionStrip?.Actions ?? [])
                    Act(action, "Action");
                break;
            case MessageTemplate message:
                text.AppendLine($"Title: {message.Title}");
                Act(message.HeaderAction, "Header");
                text.AppendLine(message.Message);
                foreach (var action in message.Actions)
                    Act(action, "Button");
                break;
        }
        return text.ToString();
    }
}
