// LorviVio's entry on the host phone, as Android starts it: the Application object (MainApplication, whose
// CreateMauiApp builds the app through MauiProgram) and its OnCreate, then the launcher activity's OnCreate (the
// lifecycle events the app registers with AddAndroid fire there, and it opens the app's window), then PhoneHost.Start
// takes the window over. The back key goes to the activity. Tests boot the app through AppEntry.Boot, as the program does.
using Android.OS;
using Android.Runtime;
using LorviVio;

namespace Host;

public static class AppEntry
{
    public static AppIdentity Identity { get; } = new("com.velnevel.dranonoremote", "LorviVio",
        typeof(MauiProgram).Assembly.GetName().Version!.ToString(3), typeof(MauiProgram).Assembly.GetName().Version!.Revision.ToString(),
        AppContext.BaseDirectory);

    public static PhoneHost Boot(string phoneDir)
    {
        // The app's package holds all its assemblies, and the XAML read at run time finds the controls' xmlns in them.
        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            if (System.Reflection.AssemblyName.GetAssemblyName(file) is var name && !AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == name.Name))
                try { System.Reflection.Assembly.Load(name); } catch (BadImageFormatException) { }
        var host = new PhoneHost(phoneDir, Identity);
        MainActivity activity = null;
        host.Start(() =>
        {
            var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.OnCreate();
            host.Attach(application.Services);
            activity = new MainActivity();
            typeof(MainActivity).GetMethod("OnCreate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, [typeof(Bundle)])!
                .Invoke(activity, [null]);
        });
        // Android 13+ sends the back key to the dispatcher's callbacks, else to the activity.
        host.BackHandler = () =>
        {
            if (activity.OnBackPressedDispatcher.HasEnabledCallbacks)
                activity.OnBackPressedDispatcher.OnBackPressed();
            else
                activity.OnBackPressed();
            return true;
        };
        return host;
    }
}

static partial class Program
{
    static partial void Boot(string phoneDir, ref PhoneHost host) => host = AppEntry.Boot(phoneDir);
}
