// The phone: its UI thread, its Essentials, its screen. Start boots the app (the app's entry gives the booting, see
// AppEntry.cs) on the UI thread, whose activity opens the app's window as MAUI's Android activity does, then takes
// the window over (Created and Activated). The activity's services add what the Android platform gives MAUI's
// AlertManager: the DisplayAlert, DisplayActionSheet and DisplayPrompt delegates, here showing the phone's dialogs.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;

namespace Host;

public sealed class PhoneHost : IDisposable
{
    const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic;
    MauiContext _context;

    public PhoneHost(string phoneDir, AppIdentity app)
    {
        Dispatcher = new HostDispatcher();
        Screen = new ScreenPrinter();
        Device = new DeviceServices(phoneDir, app, Dispatcher, Screen);
        Dispatcher.Crashed += e =>
        {
            Console.Error.WriteLine(e);
            Screen.Notice($"app error: {e.GetType().Name}: {e.Message}");
        };
        DispatcherProvider.SetCurrent(Dispatcher);
        Device.Install();
        // What the Android stand-in is asked to do on the phone: show a toast, play a tone, open a system screen (named by
        // its action), end the app's process.
        Java.Interop.JavaCalls.Called += call =>
        {
            if (call.Type == "android/widget/Toast" && call.Name == "show")
                Screen.Notice($"toast: {call.Arguments[0]}");
            else if (call.Type == "android/media/Ringtone" && call.Name.StartsWith("play"))
                Screen.Notice($"plays tone: {call.Arguments[0]}");
            else if (call.Type == "android/content/Context" && call.Name == "startActivity" && call.Arguments[0] is Android.Content.Intent { Action: { } action })
                Screen.Notice($"opens {action}");
            else if (call.Type == "android/os/Process" && call.Name == "killProcess")
                Closed = true;
        };
    }

    public HostDispatcher Dispatcher { get; }
    public ScreenPrinter Screen { get; }
    public DeviceServices Device { get; }
    public IServiceProvider Services { get; private set; }
    public Window Window { get; private set; }

    /// <summary>True once the app has ended its process.</summary>
    public bool Closed { get; private set; }

    /// <summary>The activity's back key handling (the app's, when it has one); true when it was handled.</summary>
    public Func<bool> BackHandler { get; set; }

    /// <summary>Runs <paramref name="boot"/> (which starts the application, then its activity) on the UI thread and opens the app's window.</summary>
    public void Start(Action boot)
    {
        Dispatcher.Invoke(() =>
        {
            boot();
            // The activity opened the window (the Android stand-in's MauiAppCompatActivity does).
            var window = ((Application)Services.GetRequiredService<IApplication>()).Windows[0];
            Window = Screen.Window = window;
            // Pages get no handler here, so the host marks them platform-enabled, which lets their alerts through. The
            // window drops its alert subscription when its page is replaced, before it adds the new page.
            window.DescendantAdded += (_, e) =>
            {
                if (e.Element is Page page)
                    Enable(page);
            };
            if (window.Page != null)
                Enable(window.Page);
            if (!window.IsActivated)
            {
                ((IWindow)window).Created();
                ((IWindow)window).Activated();
            }
        });
    }

    /// <summary>
    /// The application has been created with its services (before its activity starts): the platform's context and
    /// application handler, through which elements find their MauiContext and its animation manager.
    /// </summary>
    public void Attach(IServiceProvider services)
    {
        Services = services;
        _context = new MauiContext(new ActivityServices(Services, new Dictionary<string, object>
        {
            ["Microsoft.Maui.Controls.DisplayAlert"] = (Func<Page, AlertArguments, Task<bool>>)Alert,
            ["Microsoft.Maui.Controls.DisplayActionSheet"] = (Func<Page, ActionSheetArguments, Task<string>>)ActionSheet,
            ["Microsoft.Maui.Controls.DisplayPrompt"] = (Func<Page, PromptArguments, Task<string>>)Prompt,
        }));
        var appHandler = new ApplicationHandlerOnPhone();
        appHandler.SetMauiContext(_context);
        ((Application)Services.GetRequiredService<IApplication>()).Handler = appHandler;
    }

    /// <summary>The phone's back key: closes the top dialog or popup, else goes to the activity (MAUI's window by default).</summary>
    public void Back()
    {
        if (Screen.Back() || (BackHandler?.Invoke() ?? ((IWindow)Window).BackButtonClicked()))
            return;
        Screen.Notice("the app went to the background");
    }

    async Task<bool> Alert(Page page, AlertArguments args) =>
        await Screen.Show(new HostDialog("alert", args.Title, args.Message, [args.Accept, args.Cancel])) == 0 && args.Accept != null;

    async Task<string> ActionSheet(Page page, ActionSheetArguments args)
    {
        var choices = args.Buttons.Append(args.Destruction).Append(args.Cancel).Where(c => c != null).ToList();
        var answer = await Screen.Show(new HostDialog("action sheet", args.Title, null, choices));
        return answer >= 0 ? choices[answer] : args.Cancel;
    }

    async Task<string> Prompt(Page page, PromptArguments args)
    {
        var dialog = new HostDialog("prompt", args.Title, args.Message, [args.Accept, args.Cancel], true, args.Placeholder, args.InitialValue);
        var answer = await Screen.Show(dialog);
        var text = dialog.Text ?? "";
        return answer == 0 ? text[..Math.Min(text.Length, args.MaxLength < 0 ? text.Length : args.MaxLength)] : null;
    }

    void Enable(Page page)
    {
        page.IsPlatformEnabled = true;
        foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>())
            Enable(child);
        SubscribeAlerts();
    }

    void SubscribeAlerts()
    {
        var manager = typeof(Window).GetProperty("AlertManager", Internal)!.GetValue(Window)!;
        var subscription = manager.GetType().GetField("_subscription", Internal)!;
        if (subscription.GetValue(manager) == null)
            subscription.SetValue(manager, manager.GetType().GetMethod("TryCreateDelegateSubscription", Internal)!.Invoke(manager, [_context]));
    }

    public void Dispose() => Dispatcher.Dispose();

    sealed class ApplicationHandlerOnPhone : Microsoft.Maui.Handlers.ApplicationHandler
    {
        protected override object CreatePlatformElement() => new();
    }

    /// <summary>The activity's service scope: the app's services plus the platform's keyed alert delegates.</summary>
    sealed class ActivityServices(IServiceProvider services, Dictionary<string, object> keyed) : IKeyedServiceProvider
    {
        public object GetService(Type serviceType) => services.GetService(serviceType);

        public object GetKeyedService(Type serviceType, object serviceKey) =>
            serviceKey is string key && keyed.TryGetValue(key, out var service) && serviceType.IsInstanceOfType(service)
                ? service
                : (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} keyed {serviceKey}.");
    }
}
