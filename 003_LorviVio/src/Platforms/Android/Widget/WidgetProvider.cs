/*
 * Runs a home-screen app widget that shows up to eight favourite actions read from the local
 * database. Update reads the favourites once. BuildRemoteViews fills a RemoteViews with text, an
 * icon and a click broadcast for each slot. ResizeViews then shows or hides rows, the state icon
 * and the grid padding according to the instance's maximum height, and posts a partial update.
 * Tapping a slot broadcasts back to this receiver with an action that starts with the trigger
 * prefix and carries the favourite as JSON. OnReceive then marks that slot as initializing and
 * hands the intent to WidgetForegroundService.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using LorviVio.Utilities;
using Newtonsoft.Json;
using Java.Lang;
using Debug = System.Diagnostics.Debug;
using Class = Java.Lang.Class;
using Math = System.Math;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using _Microsoft.Android.Resource.Designer;

namespace LorviVio.Platforms.Android.Widget;
/// <summary>
/// Not exported. The click broadcasts this class sends to itself name it explicitly, so they arrive
/// without being listed in the intent filter.
/// </summary>
[BroadcastReceiver(Name = "com.velnevel.dranonoremote.provider.WidgetProvider", Exported = false)]
[IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
[MetaData("android.appwidget.provider", Resource = "@xml/app_widget_provider")]
public class WidgetProvider : AppWidgetProvider
{
    // Used by the no-favourites image and the add-favourites button; OnReceive answers it by
    // starting the package's launch activity.
    private const string LaunchAppIntentAction = "com.velnevel.dranonoremote.LAUNCH_APP";
    // Only a prefix. GetPendingSelfIntent appends per-slot data, so OnReceive matches it with
    // Contains rather than equality.
    public const string GateTriggerIntentAction = "com.velnevel.dranonoremote.GATE_TRIGGER";
    // Holds the tapped WidgetFavoriteTrigger serialised as JSON. ShowInitializeSpinner reads it
    // back, and it is forwarded to the foreground service.
    public const string GateTriggerIntentExtraKey = "com.velnevel.dranonoremote.EXTRA_GATE_TRIGGER";
    // OnReceive checks this extra before looking at the action, so any intent that carries it
    // refreshes just the listed widget ids.
    public const string WidgetUpdateIdsExtraKey = "com.velnevel.dranonoremote.EXTRA_WIDGET_IDS_KEY";
    // Static and shared, so the static helpers can log from their catch blocks.
    private static ILoggerService _loggerService = new LoggerService();
    public const string WidgetFavoriteTriggerVersion = "2";

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    // Returns at most eight triggers ordered by FavoriteIndex, with WidgetIndex numbered from 1.
    // It returns an empty list when there are no favourites or when anything throws.
    private static List<WidgetFavoriteTrigger> SetupFavoriteTriggers()
    {
        try
        {
            var favoriteTriggers = new List<WidgetFavoriteTrigger>();
            var database = new DatabaseService();

            // Blocks the calling thread on the database read. Status-type actions are removed
            // before sorting and capping, so they never take a slot.
            var favorites = AsyncHelper.RunSync(async () => await database.GetFavoriteActivationsAsync())
                .Where(x => x.Type != GsmActionTypeEnum.GateStatus && x.Type != GsmActionTypeEnum.Status && x.Type != GsmActionTypeEnum.DoorStatus)
                .OrderBy(x => x.FavoriteIndex)
                .ToList();

            if (favorites.Count <= 0)
            {
                return favoriteTriggers;
            }

            // Eight matches the trigger_1_id to trigger_8_id views. For example, 11 favourites
            // keep the eight with the lowest FavoriteIndex.
            if (favorites.Count > 8)
            {
                favorites = favorites.Take(8).ToList();
            }

            // Settings are read only once at least one favourite remains.
            var settings = AsyncHelper.RunSync(async () => await database.GetSettingsAsync());

            // Starts at 1 so WidgetIndex equals position + 1, the number used in the layout's view
            // names. It also travels in the click JSON to mark the tapped slot.
            var favoriteIndex = 1;
            foreach (var favorite in favorites)
            {
                var triggerId = favorite.TriggerId;
                // GSM products use IoNumber as the trigger id in place of TriggerId.
                if (favorite.ProductType == ProductsEnum.GSM)
                {
                    triggerId = favorite.IoNumber;
                }

                // Set on the loaded favourite before its MappedIconUri is read into the trigger
                // below.
                favorite.HighContrastModeActivated = settings.HighContrastModeActivated;

                var favoriteTrigger = new WidgetFavoriteTrigger
                {
                    FavoriteId = favorite.Id,
                    Name = LanguageHelpers.Translate(favorite.Name),
                    TriggerId = triggerId,
                    OperatorName = favorite.OperatorName,
                    OperatorUuid = favorite.OperatorGuid,
                    IconUri = favorite.IconUri,
                    IsGsmDevice = favorite.ProductType == ProductsEnum.GSM,
                    WidgetIndex = favoriteIndex,
                    MappedIconUri = favorite.MappedIconUri
                };

                favoriteTriggers.Add(favoriteTrigger);
                favoriteIndex++;
            }

            return favoriteTriggers;
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }

        // Reached only after an exception was logged, so callers get an empty list rather than an
        // error.
        return new List<WidgetFavoriteTrigger>();
    }

    // base.OnReceive runs first so AppWidgetProvider can dispatch the standard widget actions to
    // OnUpdate and OnAppWidgetOptionsChanged. The branches below then add this class's own
    // handling, with the ids extra taking precedence over any action.
    public override async void OnReceive(Context context, Intent intent)
    {
        base.OnReceive(context, intent);

        if (intent.HasExtra(WidgetUpdateIdsExtraKey))
        {
            var appWidgetIds = intent.Extras?.GetIntArray(WidgetUpdateIdsExtraKey);
            Update(context, AppWidgetManager.GetInstance(context), appWidgetIds);
        }
        else if (intent.Action == "android.appwidget.action.APPWIDGET_UPDATE_OPTIONS")
        {
            // Every instance of this provider is rebuilt, not only the one whose options changed.
            var appWidgetManager = AppWidgetManager.GetInstance(context);
            var widgetComponent = new ComponentName(context, Class.FromType(typeof(WidgetProvider)).Name);
            var widgetIds = appWidgetManager?.GetAppWidgetIds(widgetComponent);

            // With no placed instances there is nothing to rebuild.
            if (widgetIds == null || widgetIds.Length == 0)
            {
                return;
            }

            Update(context, appWidgetManager, widgetIds);
        }
        else if (intent.Action == AppWidgetManager.ActionAppwidgetDeleted)
        {
        }
        else if (intent.Action == "android.appwidget.action.APPWIDGET_UPDATED")
        {
        }
        else if (intent.Action == AppWidgetManager.ActionAppwidgetDisabled)
        {
        }
        else if (intent.Action == AppWidgetManager.ActionAppwidgetUpdate)
        {
        }
        else if (intent.Action == AppWidgetManager.ActionAppwidgetEnabled)
        {
        }
        else if (intent?.Action == LaunchAppIntentAction)
        {
            // Reached from the no-favourites image and the add-favourites button.
            var launchIntent = context.PackageManager?.GetLaunchIntentForPackage("com.velnevel.dranonoremote");
            context.StartActivity(launchIntent);
        }
        else
        {
            // Any other action is treated as a possible slot tap. An intent without extras, or
            // whose action lacks the trigger prefix, is ignored.
            try
            {
                if (intent.Action != null && intent.Extras != null)
                {
                    if (intent.Action.Contains(GateTriggerIntentAction))
                    {
                        // Runs before the service starts so the tapped slot shows its initializing
                        // state straight away.
                        ShowInitializeSpinner(context, intent);
                        // The same action and extras are copied, so the service receives the
                        // tapped trigger's JSON unchanged.
                        Intent serviceIntent = new Intent(global::Android.App.Application.Context, typeof(WidgetForegroundService))
                            .SetAction(intent.Action)
                            .PutExtras(intent.Extras);

                        // From API 26 a service started from the background has to be started as a
                        // foreground service.
                        if ((int)Build.VERSION.SdkInt >= 26)
                        {
                            context.StartForegroundService(serviceIntent);
                        }
                        else
                        {
                            context.StartService(serviceIntent);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
                // The failure text is written to every instance; the exception is logged after the
                // widget has been updated.
                await SetGateStatus(context, LanguageResource.FailedToPerformAction);
                _loggerService.LogException("WIDGET SERVICE:", ex);
            }
        }
    }

    // Uses a full UpdateAppWidget on the whole component. Every instance therefore receives a
    // fresh inflation of the layout with only these two visibilities set, unlike the partial
    // updates used elsewhere in this class.
    private void ShowHideLoadingSpinner(Context context, bool isLoadingSpinnerVisible)
    {
        var widgetView = new RemoteViews(context.PackageName, ResourceConstant.Layout.widget_main);

        widgetView.SetViewVisibility(ResourceConstant.Id.loading_layout_id, isLoadingSpinnerVisible ? ViewStates.Visible : ViewStates.Gone);
        widgetView.SetViewVisibility(ResourceConstant.Id.trigger_grid_id, isLoadingSpinnerVisible ? ViewStates.Gone : ViewStates.Visible);

        ComponentName widgetComponent = new ComponentName(context, Class.FromType(typeof(WidgetProvider)).Name);
        AppWidgetManager widgetManager = AppWidgetManager.GetInstance(context);
        widgetManager?.UpdateAppWidget(widgetComponent, widgetView);
    }

    // Applies the size rules to a freshly inflated, unfilled layout through a partial update. Only
    // the visibility and padding changes are merged into what the instance already shows.
    public override void OnAppWidgetOptionsChanged(Context context, AppWidgetManager appWidgetManager, int appWidgetId, Bundle newOptions)
    {
        var favorites = SetupFavoriteTriggers();
        var widgetView = new RemoteViews(context.PackageName, ResourceConstant.Layout.widget_main);

        ResizeViews(context, appWidgetManager, newOptions, appWidgetId, favorites, widgetView);
    }

    // Exceptions are logged and swallowed so a failed refresh does not surface from the system
    // callback.
    public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
    {
        try
        {

            base.OnUpdate(context, appWidgetManager, appWidgetIds);
            Update(context, appWidgetManager, appWidgetIds);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }

    // Favourites are read once for all instances; each id gets its own views, since its size
    // adjustments are posted after the loop has moved on.
    public static void Update(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
    {
        var favorites = SetupFavoriteTriggers();

        foreach (var appWidgetId in appWidgetIds)
        {
            var widgetView = BuildRemoteViews(context, favorites);
            // The options bundle holds the instance's current size; ResizeViews reads the maximum
            // height from it.
            var appWidgetOptions = appWidgetManager.GetAppWidgetOptions(appWidgetId);

            ResizeViews(context, appWidgetManager, appWidgetOptions, appWidgetId, favorites, widgetView);
        }
    }

    // Chooses one of three layouts: an empty-state panel, one to eight slots, or more than eight.
    // SetupFavoriteTriggers never returns more than eight entries. Any exception yields a bare,
    // unfilled layout.
    public static RemoteViews BuildRemoteViews(Context context, List<WidgetFavoriteTrigger> favorites)
    {
        RemoteViews widgetView;
        try
        {
            widgetView = new RemoteViews(context.PackageName, ResourceConstant.Layout.widget_main);
            SetupDefaultText(widgetView);

            // The work runs on a thread-pool thread while the caller blocks on Wait. An exception
            // thrown inside surfaces as an AggregateException and is caught below.
            Task.Run(() =>
            {
                // The grid is made Invisible, so it keeps its space. Both the open-app image and
                // the add-favourites button then launch the app.
                if (favorites.Count == 0)
                {
                    widgetView.SetViewVisibility(ResourceConstant.Id.trigger_grid_id, ViewStates.Invisible);
                    widgetView.SetViewVisibility(ResourceConstant.Id.no_favorites_layout_id, ViewStates.Visible);

                    var intent = new Intent(context, typeof(WidgetProvider));
                    intent.SetAction(LaunchAppIntentAction);
                    // Every launch PendingIntent uses the same action and request code 0, so they
                    // all resolve to one identical PendingIntent.
                    var pendingIntent = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.Immutable);

                    widgetView.SetOnClickPendingIntent(ResourceConstant.Id.open_app_image_id, pendingIntent);
                    widgetView.SetOnClickPendingIntent(ResourceConstant.Id.add_favorites_id, pendingIntent);
                    return;
                }

                if (favorites.Count > 0 && favorites.Count <= 8)
                {
                    var intent = new Intent(context, typeof(WidgetProvider));
                    intent.SetAction(LaunchAppIntentAction);
                    var pendingIntent = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.Immutable);

                    widgetView.SetOnClickPendingIntent(ResourceConstant.Id.add_favorites_id, pendingIntent);

                    widgetView.SetViewVisibility(ResourceConstant.Id.no_favorites_layout_id, ViewStates.Gone);
                    widgetView.SetViewVisibility(ResourceConstant.Id.trigger_grid_id, ViewStates.Visible);
                    // All eight slots are visited so unused ones are hidden. For example, with six
                    // favourites positions 0–3 are shown, 4–5 are filled but hidden, and 6–7 are
                    // hidden as empty.
                    for (var position = 0; position < 8; position++)
                    {
                        if (position < favorites.Count)
                        {
                            SetupText(widgetView, position, favorites);
                            SetupTriggerIcons(widgetView, position, favorites, favorites[position].IsGsmDevice);

                            var id = $"trigger_{position + 1}_id";
                            // Looks up the generated id by field name. An unknown name throws and
                            // falls to the catch below.
                            int resId = (int)typeof(ResourceConstant.Id).GetField(id).GetValue(null);

                            SetupPendingIntent(context, widgetView, resId, favorites[position]);

                            // Rows past the fourth start hidden; ResizeViews shows them again when
                            // the widget is tall enough.
                            if (position > 3)
                                HideLinearLayoutVisibility(widgetView, position);
                            else
                                ShowLinearLayoutVisibility(widgetView, position);
                        }
                        else
                            HideLinearLayout(widgetView, position);
                    }
                    return;
                }

                // Slots are filled in order and those past the fourth are hidden. Visibility of
                // the first four is not set here.
                widgetView.SetViewVisibility(ResourceConstant.Id.no_favorites_layout_id, ViewStates.Gone);
                widgetView.SetViewVisibility(ResourceConstant.Id.trigger_grid_id, ViewStates.Visible);

                var intentLaunchApp = new Intent(context, typeof(WidgetProvider));
                intentLaunchApp.SetAction(LaunchAppIntentAction);
                var pendingIntentLaunchApp = PendingIntent.GetBroadcast(context, 0, intentLaunchApp, PendingIntentFlags.Immutable);

                widgetView.SetOnClickPendingIntent(ResourceConstant.Id.add_favorites_id, pendingIntentLaunchApp);

                for (var position = 0; position < favorites.Count; position++)
                {
                    SetupText(widgetView, position, favorites);
                    SetupTriggerIcons(widgetView, position, favorites, favorites[position].IsGsmDevice);

                    var id = $"trigger_{position + 1}_id";
                    int resId = (int)typeof(ResourceConstant.Id).GetField(id).GetValue(null);

                    SetupPendingIntent(context, widgetView, resId, favorites[position]);

                    if (position > 3)
                        HideLinearLayoutVisibility(widgetView, position);
                }
            }).Wait();

            return widgetView;
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
            return new RemoteViews(context.PackageName, ResourceConstant.Layout.widget_main);
        }
    }

    // Picks a tier from appWidgetMaxHeight and posts the result as a partial update. Where no tier
    // matches, for example a height of 360 or more with at most two favourites, the views are
    // posted unchanged.
    private static void ResizeViews(Context context, AppWidgetManager appWidgetManager, Bundle appWidgetOptions, int appWidgetId, List<WidgetFavoriteTrigger> favorites, RemoteViews widgetView)
    {
        try
        {
            Task.Run(async () =>
            {
                // Bundle.GetInt returns 0 for a missing key. That falls into the last tier: no
                // padding, no state icon, and only the first two rows kept.
                var maxHeight = appWidgetOptions.GetInt("appWidgetMaxHeight");

                // Tall enough for every row, so rows 5 to the favourite count are shown along with
                // the state icon.
                if (maxHeight >= 411 && favorites.Count > 4)
                {
                    HideShowStatusBar(widgetView, true);

                    for (int index = 4; index < favorites.Count; index++)
                    {
                        ShowLinearLayoutVisibility(widgetView, index);
                    }
                }
                else if (maxHeight >= 360 && favorites.Count > 2)
                {
                    // Rows 5–6 are shown and 7–8 hidden. For example, eight favourites at a height
                    // of 380 leave positions 6 and 7 hidden.
                    HideShowStatusBar(widgetView, true);
                    for (int index = 4; index < favorites.Count; index++)
                    {
                        if (index < 6)
                        {
                            ShowLinearLayoutVisibility(widgetView, index);
                        }
                        else
                        {
                            HideLinearLayoutVisibility(widgetView, index);
                        }
                    }
                }
                else if (maxHeight < 360)
                {
                    // The state icon shows above 300, or above 180 with at most two favourites.
                    // Reduced padding applies between 120 and 200 with more than two favourites,
                    // and no padding below 100. For example, at 150 with five favourites padding
                    // is reduced and start is 2, so only two rows remain. At 250 with five
                    // favourites start is 4, so the fifth row is hidden.
                    HideShowStatusBar(widgetView, ((maxHeight > 180 && favorites.Count <= 2) || maxHeight > 300), (maxHeight > 120 && maxHeight < 200 && favorites.Count > 2), (maxHeight < 100));
                    int start = (favorites.Count <= 2 || maxHeight <= 180) ? 2 : 4;

                    for (int index = start; index < favorites.Count; index++)
                    {
                        HideLinearLayoutVisibility(widgetView, index);
                    }
                }

                // The update is queued on the main thread. Wait covers only the visibility work,
                // so the post can run after this method returns.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    appWidgetManager.PartiallyUpdateAppWidget(appWidgetId, widgetView);
                });
            }).Wait();
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }

    // Always sets the state icon's visibility. From Android 12 it also sets one grid margin and
    // the grid padding, which has three levels: none-padding 6, reduced 15, default 20.
    private static void HideShowStatusBar(RemoteViews remoteViews, bool isStatusBarVisible, bool isReducedPadding = false, bool isNoPadding = false)
    {
        var statusBarDisplayResourceName = "state_icon_id";
        int statusBarDisplayResource = (int)typeof(ResourceConstant.Id).GetField(statusBarDisplayResourceName).GetValue(null);

        var triggerGridBarDisplayResourceName = "trigger_grid_id";
        int triggerGridBarDisplayResource = (int)typeof(ResourceConstant.Id).GetField(triggerGridBarDisplayResourceName).GetValue(null);

        remoteViews.SetViewVisibility(statusBarDisplayResource, isStatusBarVisible ? ViewStates.Visible : ViewStates.Gone);

        // SetViewLayoutMargin exists only from Android 12, so earlier versions get the visibility
        // change alone.
        if (DeviceInfo.Version.Major < 12)
        {
            return;
        }

        // The margin is 4 only when the icon is hidden and neither padding flag is set; otherwise
        // it is 0.
        remoteViews.SetViewLayoutMargin(triggerGridBarDisplayResource, 1, (isStatusBarVisible || isReducedPadding|| isNoPadding )? 0 : 4, 1);
        // No-padding is checked before reduced padding, so it wins when both flags are true.
        if (isNoPadding)
        {
            remoteViews.SetViewPadding(triggerGridBarDisplayResource, 6, 6, 6, 6);
            return;
        }

        if (isReducedPadding)
        {
            remoteViews.SetViewPadding(triggerGridBarDisplayResource, 15, 15, 15, 15);
            return;
        }

        remoteViews.SetViewPadding(triggerGridBarDisplayResource, 20, 20, 20, 20);
    }

    // Does nothing without the JSON extra. Otherwise it sets the tapped slot, chosen by
    // WidgetIndex, to Initializing on a fresh layout and pushes that as a partial update to every
    // instance.
    private void ShowInitializeSpinner(Context context, Intent? intent)
    {
        var widgetView = new RemoteViews(context.PackageName, ResourceConstant.Layout.widget_main);
        var gateTriggerExtra = intent?.Extras?.GetString(GateTriggerIntentExtraKey);

        if (gateTriggerExtra == null)
        {
            return;
        }

        var gateTrigger = JsonConvert.DeserializeObject<WidgetFavoriteTrigger>(gateTriggerExtra);

        AppWidgetManager widgetManager = AppWidgetManager.GetInstance(context);
        ComponentName widgetComponent = new ComponentName(context, Class.FromType(typeof(WidgetProvider)).Name);

        var widgetIds = widgetManager?.GetAppWidgetIds(widgetComponent);

        WidgetForegroundService.LayoutUpdateTriggerStatus(gateTrigger.WidgetIndex, WidgetTriggerStatusEnum.Initializing, widgetView);

        foreach (var widgetId in widgetIds)
        {
            widgetManager?.PartiallyUpdateAppWidget(widgetId, widgetView);
        }
    }

    // Positions are 0-based, while view names are 1-based. An operator name longer than 15
    // characters, for example one of 16, gets text size 13 rather than 15.
    private static void SetupText(RemoteViews remoteView, int position, List<WidgetFavoriteTrigger> favorites)
    {
        try
        {
            int index = position + 1;

            var actionResourceName = $"action_{index}_name_id";
            var operatorResourceName = $"operator_{index}_name_id";

            int actionResource = (int)typeof(ResourceConstant.Id).GetField(actionResourceName).GetValue(null);
            int operatorResource = (int)typeof(ResourceConstant.Id).GetField(operatorResourceName).GetValue(null);

            if (favorites[position].OperatorName.Length > 15)
            {
                remoteView.SetTextViewTextSize(operatorResource, 2, 13);
            }
            else
            {
                remoteView.SetTextViewTextSize(operatorResource, 2, 15);
            }
            remoteView.SetTextViewText(actionResource, favorites[position].Name);
            remoteView.SetTextViewText(operatorResource, favorites[position].OperatorName);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }

    // Runs on every build so the empty-state panel always carries the localized title, description
    // and button text.
    private static void SetupDefaultText(RemoteViews remoteView)
    {
        try
        {
            int titleId = (int)typeof(ResourceConstant.Id).GetField("no_favorites_text_id").GetValue(null);
            int descriptionId = (int)typeof(ResourceConstant.Id).GetField("start_adding_first_favorite_text_id").GetValue(null);
            int buttonId = (int)typeof(ResourceConstant.Id).GetField("add_favorites_id").GetValue(null);


            remoteView.SetTextViewText(titleId, LanguageResource.NoFavoritesTitle);
            remoteView.SetTextViewText(descriptionId, LanguageResource.NoFavoritesDescription);
            remoteView.SetTextViewText(buttonId, LanguageResource.AddFavoriteButton);

        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }

    // Sets the row for the 0-based position to Gone; for example, position 4 targets trigger_5_id.
    private static void HideLinearLayoutVisibility(RemoteViews remoteView, int position)
    {
        try
        {
            int index = position + 1;

            var linearResourceName = $"trigger_{index}_id";

            int linearResource = (int)typeof(ResourceConstant.Id).GetField(linearResourceName).GetValue(null);

            remoteView.SetViewVisibility(linearResource, ViewStates.Gone);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }

    // Sets the row for the 0-based position back to Visible; ResizeViews uses this to reveal the
    // rows past the fourth.
    private static void ShowLinearLayoutVisibility(RemoteViews remoteView, int position)
    {
        try
        {
            int index = position + 1;

            var linearResourceName = $"trigger_{index}_id";

            int linearResource = (int)typeof(ResourceConstant.Id).GetField(linearResourceName).GetValue(null);

            remoteView.SetViewVisibility(linearResource, ViewStates.Visible);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }

    // The drawable is found by name: MappedIconUri with ".png" removed, so "gate_open.png" becomes
    // the field gate_open. An unknown name throws and is logged, and the image view keeps its
    // layout default.
    private static void SetupTriggerIcons(RemoteViews remoteView, int position, List<WidgetFavoriteTrigger> favorites, bool gsmIcon = false)
    {
        try
        {
            int index = position + 1;

            var imageViewResourceName = $"action_{index}_icon_id";

            string drawableResourceName = "";

            drawableResourceName = favorites[position].MappedIconUri.Replace(".png","");

            int imageViewResource = (int)typeof(ResourceConstant.Id).GetField(imageViewResourceName).GetValue(null);
            int drawableResource = (int)typeof(ResourceConstant.Drawable).GetField(drawableResourceName).GetValue(null);

            remoteView.SetImageViewResource(imageViewResource, drawableResource);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }

    // Used for slots beyond the favourite count; sets the row Gone just as
    // HideLinearLayoutVisibility does.
    private static void HideLinearLayout(RemoteViews remoteView, int position)
    {
        try
        {
            int index = position + 1;

            var linearResourceName = $"trigger_{index}_id";

            int linearResource = (int)typeof(ResourceConstant.Id).GetField(linearResourceName).GetValue(null);

            remoteView.SetViewVisibility(linearResource, ViewStates.Gone);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }

    // The whole trigger is serialised into the click intent, so OnReceive and the service need no
    // database lookup to know what was tapped.
    private static void SetupPendingIntent(Context context, RemoteViews widgetView, int viewId,
        WidgetFavoriteTrigger trigger)
    {
        try
        {
            var favoriteJsonString = JsonConvert.SerializeObject(trigger);

            var pendingIntent = GetPendingSelfIntent(context, trigger, favoriteJsonString);
            widgetView.SetOnClickPendingIntent(viewId, pendingIntent);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }

    // PendingIntent identity ignores extras. With request code 0 and no update flag, two slots
    // sharing an action would receive the same PendingIntent and its first JSON. Appending
    // operator uuid, trigger id, widget index and "2" keeps each slot distinct.
    private static PendingIntent? GetPendingSelfIntent(Context context, WidgetFavoriteTrigger trigger, string extra)
    {
        try
        {
            var intent = new Intent(context, typeof(WidgetProvider))
                .SetAction(GateTriggerIntentAction + trigger.OperatorUuid.ToString() + trigger.TriggerId.ToString() +
                           trigger.WidgetIndex.ToString() + "2")
                .PutExtra(GateTriggerIntentExtraKey, extra);

            // Immutable, so the receiver gets exactly the action and extra set here.
            return PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.Immutable);
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
            return null;
        }
    }

    // Writes the status text to every instance. The loading layout is shown only for the pending
    // and cancelled texts.
    private async Task SetGateStatus(Context context, string status)
    {
        try
        {
            var widgetMgr = AppWidgetManager.GetInstance(context);
            var widgetComponent = new ComponentName(context, Class.FromType(typeof(WidgetProvider)).Name);

            var widgetIds = widgetMgr?.GetAppWidgetIds(widgetComponent);

            var views = new RemoteViews(context.PackageName, ResourceConstant.Layout.widget_main);
            views.SetTextViewText(ResourceConstant.Id.status_txt_id, status);

            if (status.Equals(LanguageResource.ActionPending) || status.Equals(LanguageResource.ActionCancelled))
            {
                views.SetViewVisibility(ResourceConstant.Id.loading_layout_id, ViewStates.Visible);
            }
            else
            {
                views.SetViewVisibility(ResourceConstant.Id.loading_layout_id, ViewStates.Gone);
            }

            foreach (var widgetId in widgetIds)
            {
                widgetMgr?.PartiallyUpdateAppWidget(widgetId, views);
            }
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine($"WIDGET SERVICE: EXCEPTION {ex.Message}");
            _loggerService.LogException("WIDGET SERVICE:", ex);
        }
    }
}

/// <summary>
/// Pairs a slot index with its trigger status.
/// </summary>
public class WidgetStatus
{
    public int WidgetTriggerIndex { get; set; }
    public WidgetTriggerStatusEnum WidgetTriggerStatus { get; set; }
}
