// The phone's side of MAUI Essentials, which plain net10.0 leaves unimplemented: DeviceServices.Install puts plain
// implementations behind Preferences, SecureStorage, VersionTracking, Connectivity, DeviceInfo, AppInfo, MainThread,
// Permissions, TextToSpeech, Browser, Launcher, Sms, Share, Contacts, Vibration, HapticFeedback, Geocoding, MediaPicker
// and FileSystem. The phone's data lives in one folder: preferences.json, securestorage.json, permissions.json,
// keystore.json (the Android key store's keys, as an earlier version of the app left them),
// files/ (AppDataDirectory), cache/, and what the person put on the phone: contacts.json (MAUI Contact objects:
// GivenName, FamilyName, Phones, Emails), places.json (MAUI Placemark objects the geocoder knows) and Pictures/.
// What the phone shows or does outside the app (browser, SMS composer, share sheet, speech, vibration) is a notice on
// the screen; permission prompts, pickers and the battery-optimisation request are dialogs answered with a tap.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Host;

/// <summary>What the phone knows about the installed app (its package and the files packed into it).</summary>
public sealed record AppIdentity(string PackageName, string Name, string Version, string Build, string PackageFiles);

public sealed class DeviceServices(string phoneDir, AppIdentity app, HostDispatcher dispatcher, ScreenPrinter screen)
    : IDeviceInfo, IAppInfo, IConnectivity, IFileSystem, IBrowser, ILauncher, ISms, IShare, ITextToSpeech, IVibration,
      IHapticFeedback, IContacts, IGeocoding, IMediaPicker, IClipboard
{
    static readonly CultureInfo CI = CultureInfo.InvariantCulture;

    public string PhoneDir { get; } = Directory.CreateDirectory(phoneDir).FullName;

    public void Install()
    {
        // The app's own files (Environment's LocalApplicationData and ApplicationData) live in the phone's files/ as on Android.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", AppDataDirectory);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppDataDirectory);
        var preferences = new PreferenceStore(new JsonStore(Path.Combine(PhoneDir, "preferences.json")));
        Set(typeof(Preferences), preferences);
        Set(typeof(SecureStorage), new SecureStore(new JsonStore(Path.Combine(PhoneDir, "securestorage.json"))));
        foreach (var owner in new[] { typeof(AppInfo), typeof(Connectivity), typeof(DeviceInfo), typeof(FileSystem), typeof(TextToSpeech), typeof(Browser),
                     typeof(Launcher), typeof(Sms), typeof(Share), typeof(Contacts), typeof(Vibration), typeof(HapticFeedback), typeof(Geocoding), typeof(MediaPicker), typeof(Clipboard) })
            Set(owner, this);
        var versionTracking = typeof(IVersionTracking).Assembly.GetType("Microsoft.Maui.ApplicationModel.VersionTrackingImplementation")!;
        Set(typeof(VersionTracking), Activator.CreateInstance(versionTracking, preferences, (IAppInfo)this));
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, [(Func<bool>)(() => !dispatcher.IsDispatchRequired), (Action<Action>)(a => dispatcher.Dispatch(a))]);
        PermissionPrompts.Install(new JsonStore(Path.Combine(PhoneDir, "permissions.json")), screen, app.Name);
        PhoneImages.Install();
        Microsoft.Maui.Controls.DependencyService.Register<Microsoft.Maui.Controls.Internals.IFontNamedSizeService, NamedFontSizes>();
        Network.Install(PhoneDir, screen, dispatcher);
        // The Bluetooth devices around this phone, when its folder names its own (else those beside the program).
        if (File.Exists(Path.Combine(PhoneDir, "peripherals.json")))
            Shiny.BluetoothLE.SimulatedBle.DataFile = Path.Combine(PhoneDir, "peripherals.json");
        Java.Security.KeyStore.DataFile = Path.Combine(PhoneDir, "keystore.json");
        Android.App.Activity.SystemScreen = SystemScreen;
    }

    /// <summary>The system screens the app starts for a result: the request to leave the app out of battery
    /// optimisation asks the person; other screens give no result.</summary>
    async Task<Android.App.Result?> SystemScreen(Android.Content.Intent intent)
    {
        if (intent?.Action != Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations)
            return null;
        if (await screen.Show(new HostDialog("system", $"Let {app.Name} always run in background?", null, ["Allow", "Deny"])) != 0)
            return Android.App.Result.Canceled;
        var powerManager = (Android.OS.PowerManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.PowerService)!;
        lock (powerManager.IgnoringBatteryOptimizations)
            powerManager.IgnoringBatteryOptimizations.Add(Android.App.Application.Context.PackageName!);
        return Android.App.Result.Ok;
    }

    /// <summary>The named font sizes of the phone's platform (Android's, in sp).</summary>
    sealed class NamedFontSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(Microsoft.Maui.Controls.NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            Microsoft.Maui.Controls.NamedSize.Micro => 10,
            Microsoft.Maui.Controls.NamedSize.Medium => 17,
            Microsoft.Maui.Controls.NamedSize.Large => 22,
            Microsoft.Maui.Controls.NamedSize.Body or Microsoft.Maui.Controls.NamedSize.Subtitle => 16,
            Microsoft.Maui.Controls.NamedSize.Header => 96,
            Microsoft.Maui.Controls.NamedSize.Title => 24,
            Microsoft.Maui.Controls.NamedSize.Caption => 12,
            _ => 14,
        };
    }

    // Each Essentials class keeps its implementation behind an internal SetDefault or SetCurrent.
    static void Set(Type owner, object implementation) =>
        (owner.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic) ?? owner.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic))!
            .Invoke(null, [implementation]);

    // The phone's clipboard.
    string _clipboard;
    public bool HasText => !string.IsNullOrEmpty(_clipboard);
    public event EventHandler<EventArgs> ClipboardContentChanged;
    public Task<string> GetTextAsync() => Task.FromResult(_clipboard);

    public Task SetTextAsync(string text)
    {
        _clipboard = text;
        ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    /// <summary>The phone's network: Wi-Fi with Internet access, which does not change.</summary>
    public NetworkAccess NetworkAccess => NetworkAccess.Internet;

    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }

    // DeviceInfo: an Android 14 phone.
    public string Model => "Host phone";
    public string Manufacturer => "stubs/Host";
    string IDeviceInfo.Name => Environment.MachineName;
    public string VersionString => "14";
    Version IDeviceInfo.Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;

    // AppInfo
    public string PackageName => app.PackageName;
    string IAppInfo.Name => app.Name;
    string IAppInfo.VersionString => app.Version;
    Version IAppInfo.Version => Version.Parse(app.Version);
    public string BuildString => app.Build;
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    public void ShowSettingsUI() => screen.Notice($"settings: app info of {app.PackageName}");

    // FileSystem
    public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(PhoneDir, "files")).FullName;
    public string CacheDirectory => Directory.CreateDirectory(Path.Combine(PhoneDir, "cache")).FullName;
    public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(app.PackageFiles, filename)));
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(app.PackageFiles, filename)));

    // Other apps and the phone's own feedback: shown as notices.
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Shown($"browser: {uri}");
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) => Shown($"opens: {uri}");
    public Task<bool> OpenAsync(OpenFileRequest request) => Shown($"opens file: {request.File?.FullPath}");
    public Task<bool> TryOpenAsync(Uri uri) => Shown($"opens: {uri}");
    public bool IsComposeSupported => true;
    public Task ComposeAsync(SmsMessage message) => Shown($"SMS composer to {string.Join(", ", message?.Recipients ?? [])}: {message?.Body}");
    public Task RequestAsync(ShareTextRequest request) => Shown("share sheet: " + string.Join(" ", new[] { request.Title, request.Subject, request.Text, request.Uri }.Where(t => !string.IsNullOrEmpty(t))));
    public Task RequestAsync(ShareFileRequest request) => Shown($"share sheet: {request.Title} {request.File?.FullPath}");
    public Task RequestAsync(ShareMultipleFilesRequest request) => Shown($"share sheet: {request.Title} {string.Join(", ", request.Files.Select(f => f.FullPath))}");
    public Task<IEnumerable<Locale>> GetLocalesAsync() => Task.FromResult(Enumerable.Empty<Locale>());
    public Task SpeakAsync(string text, SpeechOptions options, CancellationToken cancelToken) => Shown($"speaks: {text}");
    public bool IsSupported => true;
    public void Vibrate() => Vibrate(TimeSpan.FromMilliseconds(500));
    public void Vibrate(TimeSpan duration) => screen.Notice($"vibrates {duration.TotalMilliseconds:0} ms");
    public void Cancel() { }
    public void Perform(HapticFeedbackType type) => screen.Notice($"haptic feedback: {type}");

    Task<bool> Shown(string notice)
    {
        screen.Notice(notice);
        return Task.FromResult(true);
    }

    // Contacts: the phone's address book.
    public Task<IEnumerable<Contact>> GetAllAsync(CancellationToken cancellationToken) => Task.FromResult<IEnumerable<Contact>>(Read<Contact>("contacts.json"));

    public async Task<Contact> PickContactAsync()
    {
        var contacts = Read<Contact>("contacts.json");
        var choice = await screen.Show(new HostDialog("contacts", "Choose a contact", null, contacts.Select(c => c.DisplayName).Append("Cancel")));
        return choice >= 0 && choice < contacts.Count ? contacts[choice] : null;
    }

    // Geocoding: the places the phone's geocoder knows.
    // An address finds the places where each of its comma-separated parts is in one of the place's fields.
    public Task<IEnumerable<Location>> GetLocationsAsync(string address) => Task.FromResult(Read<Placemark>("places.json")
        .Where(p => address.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).All(part =>
            new[] { p.FeatureName, p.Thoroughfare, p.Locality, p.AdminArea, p.PostalCode, p.CountryName }.Any(f => f?.Contains(part, StringComparison.OrdinalIgnoreCase) == true)))
        .Select(p => p.Location));

    public Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
    {
        var here = new Location(latitude, longitude);
        return Task.FromResult<IEnumerable<Placemark>>(Read<Placemark>("places.json")
            .Where(p => p.Location.CalculateDistance(here, DistanceUnits.Kilometers) < 1)
            .OrderBy(p => p.Location.CalculateDistance(here, DistanceUnits.Kilometers)).ToList());
    }

    // MediaPicker: the gallery is Pictures/ in the phone's folder; there is no camera.
    public bool IsCaptureSupported => false;
    public async Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => await PickFile(options?.Title ?? "Choose a photo", "Pictures");
    public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) => await PickPhotoAsync(options) is { } file ? [file] : [];
    public async Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => await PickFile(options?.Title ?? "Choose a video", "Movies");
    public async Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => await PickVideoAsync(options) is { } file ? [file] : [];
    public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => throw new FeatureNotSupportedException("The phone has no camera.");
    public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => throw new FeatureNotSupportedException("The phone has no camera.");

    async Task<FileResult> PickFile(string title, string folder)
    {
        var files = Directory.CreateDirectory(Path.Combine(PhoneDir, folder)).GetFiles().OrderBy(f => f.Name).ToList();
        var choice = await screen.Show(new HostDialog("gallery", title, null, files.Select(f => f.Name).Append("Cancel")));
        return choice >= 0 && choice < files.Count ? new FileResult(files[choice].FullName) : null;
    }

    List<T> Read<T>(string file)
    {
        var path = Path.Combine(PhoneDir, file);
        return File.Exists(path) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path)) : [];
    }

    /// <summary>A JSON file of named sections of string values (a shared preferences file, the key store).</summary>
    sealed class JsonStore(string path)
    {
        readonly Dictionary<string, Dictionary<string, string>> _sections = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path)) : [];

        public string Get(string section, string key)
        {
            lock (_sections)
                return _sections.TryGetValue(section ?? "", out var values) && values.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>Sets (null removes) a value; true when the key had one.</summary>
        public bool Set(string section, string key, string value)
        {
            lock (_sections)
            {
                var values = _sections.TryGetValue(section ?? "", out var found) ? found : _sections[section ?? ""] = [];
                var had = values.Remove(key);
                if (value != null)
                    values[key] = value;
                File.WriteAllText(path, JsonSerializer.Serialize(_sections));
                return had;
            }
        }

        public void Clear(string section)
        {
            lock (_sections)
            {
                _sections.Remove(section ?? "");
                File.WriteAllText(path, JsonSerializer.Serialize(_sections));
            }
        }
    }

    sealed class PreferenceStore(JsonStore store) : IPreferences
    {
        public bool ContainsKey(string key, string sharedName) => store.Get(sharedName, key) != null;
        public void Remove(string key, string sharedName) => store.Set(sharedName, key, null);
        public void Clear(string sharedName) => store.Clear(sharedName);

        public void Set<T>(string key, T value, string sharedName) => store.Set(sharedName, key, value switch
        {
            null => null,
            DateTime d => d.ToBinary().ToString(CI),
            DateTimeOffset o => o.ToString("O", CI),
            IFormattable f => f.ToString(null, CI),
            _ => value.ToString()
        });

        public T Get<T>(string key, T defaultValue, string sharedName)
        {
            var s = store.Get(sharedName, key);
            if (s == null)
                return defaultValue;
            if (typeof(T) == typeof(DateTime))
                return (T)(object)DateTime.FromBinary(long.Parse(s, CI));
            if (typeof(T) == typeof(DateTimeOffset))
                return (T)(object)DateTimeOffset.Parse(s, CI);
            return (T)Convert.ChangeType(s, typeof(T), CI);
        }
    }

    sealed class SecureStore(JsonStore store) : ISecureStorage
    {
        public Task<string> GetAsync(string key) => Task.FromResult(store.Get(null, key));

        public Task SetAsync(string key, string value)
        {
            ArgumentNullException.ThrowIfNull(value);
            store.Set(null, key, value);
            return Task.CompletedTask;
        }

        public bool Remove(string key) => store.Set(null, key, null);
        public void RemoveAll() => store.Clear(null);
    }

    /// <summary>
    /// Permissions.CheckStatusAsync/RequestAsync call the permission class itself, whose net10.0 body throws; its
    /// platform methods are patched to the phone's answers: a request not yet granted shows the permission prompt.
    /// Android's own requests (an activity's, the car's) show one prompt for the permissions not yet granted; its
    /// POST_NOTIFICATIONS is the permission MAUI's PostNotifications stands for.
    /// </summary>
    static class PermissionPrompts
    {
        static JsonStore s_store;
        static ScreenPrinter s_screen;
        static string s_appName;

        public static void Install(JsonStore store, ScreenPrinter screen, string appName)
        {
            if (s_store == null)
            {
                var harmony = new Harmony("stubs.Host.Permissions");
                var type = typeof(Permissions.BasePlatformPermission);
                harmony.Patch(type.GetMethod(nameof(Permissions.BasePermission.CheckStatusAsync)), new HarmonyMethod(typeof(PermissionPrompts), nameof(Check)));
                harmony.Patch(type.GetMethod(nameof(Permissions.BasePermission.RequestAsync)), new HarmonyMethod(typeof(PermissionPrompts), nameof(Request)));
            }
            (s_store, s_screen, s_appName) = (store, screen, appName);
            Android.Content.Context.PermissionGranted = permission => Granted(Key(permission));
            Android.Content.Context.PermissionPrompt = AskAndroid;
        }

        static string Key(string permission) => permission == Android.Manifest.Permission.PostNotifications ? nameof(Permissions.PostNotifications) : permission;

        /// <summary>The MAUI permissions the app requests that stand for Android ones (those its manifest names) keep
        /// their answers there; the others under their own names.</summary>
        static string[] Keys(string permission) => permission switch
        {
            nameof(Permissions.LocationWhenInUse) => [Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation],
            nameof(Permissions.LocationAlways) => [.. Keys(nameof(Permissions.LocationWhenInUse)), Android.Manifest.Permission.AccessBackgroundLocation],
            _ => [permission],
        };

        static bool Granted(string key) => s_store.Get(null, key) == nameof(PermissionStatus.Granted);

        static async Task AskAndroid(IList<string> permissions)
        {
            var asked = permissions.Where(p => !Android.Content.Context.PermissionGranted(p)).ToList();
            if (asked.Count == 0)
                return;
            await Prompt(string.Join(", ", asked.Select(p => p.Split('.')[^1])), asked.Select(Key));
        }

        /// <summary>As on a phone, the answer changes only what is not granted when it is given.</summary>
        static async Task Prompt(string names, IEnumerable<string> keys)
        {
            var answer = await s_screen.Show(new HostDialog("permission", $"Allow {s_appName} to use {names}?", null, ["Allow", "Don't allow"]));
            foreach (var key in keys.Where(k => !Granted(k)).ToList())
                s_store.Set(null, key, (answer == 0 ? PermissionStatus.Granted : PermissionStatus.Denied).ToString());
        }

        static PermissionStatus Status(string permission) =>
            Keys(permission).All(Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;

        static bool Check(object __instance, ref Task<PermissionStatus> __result)
        {
            __result = Task.FromResult(Status(__instance.GetType().Name));
            return false;
        }

        static bool Request(object __instance, ref Task<PermissionStatus> __result)
        {
            __result = Ask(__instance.GetType().Name);
            return false;
        }

        static async Task<PermissionStatus> Ask(string permission)
        {
            if (Status(permission) != PermissionStatus.Granted)
                await Prompt(permission, Keys(permission));
            return Status(permission);
        }
    }
}
