/*
 * Builds a placeholder template for a screen whose data is still loading. Its empty item list
 * shows the Loading message. Favourites gets a grid; Devices and Inbox get lists. Each screen's
 * action strip carries navigation actions for the other screens only.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using AndroidX.Core.Graphics.Drawable;
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Listeners;
using LorviVio.Resources.LanguageResources;
using Action = AndroidX.Car.App.Model.Action;

namespace LorviVio.Platforms.Android.AndroidAuto.Utilities
{
    public static class LoadingScreenState
    {
        /// <summary>
        /// Takes the screen to mimic and returns a template with its title, header icon and an
        /// empty list. Each action's listener uses the given screen manager for navigation.
        /// </summary>
        public static ITemplate GenerateLoadingTemplate(CarContext carContext, ScreenManager screenManager, AndroidAutoScreenEnums screen)
        {
            // Load icon resources for action bar
            var favouritesIconFile = IconCompat.CreateWithResource(carContext, Resource.Drawable.ic_favorites);
            var favouritesIcon = new CarIcon.Builder(favouritesIconFile).Build();
            var devicesIconFile = IconCompat.CreateWithResource(carContext, Resource.Drawable.ic_devices);
            var devicesIcon = new CarIcon.Builder(devicesIconFile).Build();
            var inboxIconFile = IconCompat.CreateWithResource(carContext, Resource.Drawable.ic_inbox);
            var inboxIcon = new CarIcon.Builder(inboxIconFile).Build();

            // Create action strip items
            var favouritesAction = new Action.Builder()
                .SetIcon(favouritesIcon)
                .SetOnClickListener(new NavigationOnClickListener(carContext, screenManager, AndroidAutoScreenEnums.Favourites))
                .Build();
            var inboxAction = new Action.Builder()
                .SetIcon(inboxIcon)
                .SetOnClickListener(new NavigationOnClickListener(carContext, screenManager, AndroidAutoScreenEnums.Inbox))
                .Build();
            var devicesAction = new Action.Builder()
                .SetIcon(devicesIcon)
                .SetOnClickListener(new NavigationOnClickListener(carContext, screenManager, AndroidAutoScreenEnums.Devices))
                .Build();

            // Create action strip
            var actionStripBuilder = new ActionStrip.Builder();
            // Each check leaves out the action for the current screen. For example, screen = Inbox
            // gives a strip with Favourites then Devices, and screen = Favourites gives Devices
            // then Inbox.
            if ( screen != AndroidAutoScreenEnums.Favourites )
                actionStripBuilder.AddAction(favouritesAction);
            if ( screen != AndroidAutoScreenEnums.Devices )
                actionStripBuilder.AddAction(devicesAction);
            if ( screen != AndroidAutoScreenEnums.Inbox )
                actionStripBuilder.AddAction(inboxAction);
            var actionStrip = actionStripBuilder.Build();

            //Template safeguards
            var noItemsList = new ItemList.Builder().SetNoItemsMessage(LanguageResource.Loading).Build();

            switch ( screen )
            {
                case AndroidAutoScreenEnums.Favourites:
                    return new GridTemplate.Builder()
                        .SetHeaderAction(Action.AppIcon)
                        .SetActionStrip(actionStrip)
                        .SetTitle(LanguageResource.Favorites)
                        .SetSingleList(noItemsList)
                        .Build();
                // The Devices placeholder gets no action strip, even though one was built above
                // with Favourites and Inbox.
                case AndroidAutoScreenEnums.Devices:
                    return new ListTemplate.Builder()
                        .SetHeaderAction(Action.AppIcon)
                        .SetTitle(LanguageResource.MyDevices)
                        .SetSingleList(noItemsList)
                        .Build();
                case AndroidAutoScreenEnums.Inbox:
                    return new ListTemplate.Builder()
                        .SetActionStrip(actionStrip)
                        .SetHeaderAction(Action.AppIcon)
                        .SetTitle(LanguageResource.Inbox)
                        .SetSingleList(noItemsList)
                        .Build();
                // Unspecified, Pop and any other value have no loading layout and throw
                // NotImplementedException. Callers must pass Favourites, Devices or Inbox.
                case AndroidAutoScreenEnums.Unspecified:
                case AndroidAutoScreenEnums.Pop:
                default:
                    throw new NotImplementedException();
            }
        }

    }
}
