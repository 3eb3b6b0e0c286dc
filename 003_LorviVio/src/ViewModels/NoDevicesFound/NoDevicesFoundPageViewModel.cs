/*
 * Drives a page shown when no devices are available. Prism calls Initialize with navigation
 * parameters; it copies two flags from a NoDevicesFoundNavigationModel, then CheckOs picks a video
 * thumbnail and one store badge from the detected platform hardware. The view binds to the bool
 * and string properties, which notify through SetProperty, and to four commands that each open a
 * link in the system browser. Badges and thumbnail are set only from Initialize.
 */
using BoilerplateGenerator;
using LorviVio.Models.Navigation;
using LorviVio.Utilities;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;

namespace LorviVio.ViewModels.NoDevicesFound
{
    internal class NoDevicesFoundPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
    {
        /// <summary>
        /// Every badge starts false, and CheckOs sets at most one of them to true.
        /// </summary>
        [PrismProperty] bool _appleBadge = false;
        [PrismProperty] bool _huaweiBadge = false;
        [PrismProperty] bool _googleBadge = false;
        [PrismProperty] bool _deviceNotRegistered = false;
        [PrismProperty] bool _noDevicesFound = false;
        [PrismProperty] string _youtubeThumbnail;
        DelegateCommand _youtubeVideoTappedCommand;
        DelegateCommand _appleTappedCommand;
        DelegateCommand _googleTappedCommand;
        DelegateCommand _hauweiTappedCommand;
        /// <summary>
        /// These video and thumbnail links are picked by platform, and the Android pair serves both
        /// Android hardware kinds.
        /// </summary>
        string urlAndroid = "https://www.youtube.com/watch?v=_rAcSRzAlGw&ab_channel=VelneVel";
        string urlAndroidThumbnail = "https://i3.ytimg.com/vi/_rAcSRzAlGw/maxresdefault.jpg";
        string urlApple = "https://www.youtube.com/watch?v=Pc9kKHwYRPM&ab_channel=VelneVel";
        string urlAppleThumbnail = "https://i3.ytimg.com/vi/Pc9kKHwYRPM/maxresdefault.jpg";


        public NoDevicesFoundPageViewModel()
        {
           
        }

        public void Initialize(INavigationParameters parameters)
        {
            // If the model key is missing, nothing is copied and CheckOs is skipped, so the page
            // shows no badge and YoutubeThumbnail stays null.
            if (!parameters.ContainsKey("NoDevicesFoundNavigationModel")) return;

            var data = parameters.GetValue<NoDevicesFoundNavigationModel>("NoDevicesFoundNavigationModel");
            NoDevicesFound = data.NoDevicesFound;
            DeviceNotRegistered = data.DeviceNotRegistered;
            // This is the only place the platform is checked, so the badge and thumbnail reflect
            // the hardware seen when the page was initialized.
            CheckOs();
            

        }



        [PrismCommand]
        private async void YoutubeVideoTappedCommandHandler()
        {
            // Only iOS gets the other video, while HuaweiAndroid, GoogleAndroid and any other
            // platform value fall through to the Android video. This matches the thumbnail CheckOs
            // assigns to the two Android kinds.
            if(PlatformHardware.GetPlatformHardware() == Enums.PlatformHardwareEnum.Ios)
            {
                await Microsoft.Maui.ApplicationModel.Browser.OpenAsync(urlApple, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
            }
            else
            {
             
                await Microsoft.Maui.ApplicationModel.Browser.OpenAsync(urlAndroid, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
            }
          
        }



        /// <summary>
        /// Each store command opens a fixed store page in the system-preferred browser, whichever
        /// badge is visible.
        /// </summary>
        [PrismCommand]
        private async void AppleTappedCommandHandler()
        {
            await Microsoft.Maui.ApplicationModel.Browser.OpenAsync("https://apps.apple.com/za/app/dranono-pro/id1469869202", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }

      

        [PrismCommand]
        private async void GoogleTappedCommandHandler()
        {
            await Microsoft.Maui.ApplicationModel.Browser.OpenAsync("https://play.google.com/store/apps/details?id=com.VelneVel.DranoNoPro&hl=en_ZA&gl=US", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }

        [PrismCommand]
        private async void HauweiTappedCommandHandler()
        {
            await Microsoft.Maui.ApplicationModel.Browser.OpenAsync("https://appgallery.huawei.com/app/C101812247", Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
        }


        private void CheckOs()
        {
            // A platform value not listed here sets no badge and leaves YoutubeThumbnail null, yet
            // YoutubeVideoTappedCommand still opens the Android video for it.
            switch (PlatformHardware.GetPlatformHardware())
            {
                case Enums.PlatformHardwareEnum.Ios:
                    AppleBadge = true;
                    YoutubeThumbnail = urlAppleThumbnail;
                    break;
                case Enums.PlatformHardwareEnum.HuaweiAndroid:
                    YoutubeThumbnail = urlAndroidThumbnail;
                    HuaweiBadge = true;
                    break;
                case Enums.PlatformHardwareEnum.GoogleAndroid:
                    YoutubeThumbnail = urlAndroidThumbnail;
                    GoogleBadge = true;
                    break;
            }
        }

        /// <summary>
        /// Both lifecycle hooks are empty, so state set in Initialize is not refreshed when the
        /// page appears again.
        /// </summary>
        public void OnAppearing()
        {
        }

        public void OnDisappearing()
        {
        }



        /// <summary>
        /// Each command is built on its first read and cached in its field, so later reads by the
        /// view return the same instance.
        /// </summary>
        public DelegateCommand YoutubeVideoTappedCommand => _youtubeVideoTappedCommand ?? (_youtubeVideoTappedCommand = new DelegateCommand(YoutubeVideoTappedCommandHandler));
        public DelegateCommand AppleTappedCommand => _appleTappedCommand ?? (_appleTappedCommand = new DelegateCommand(AppleTappedCommandHandler));
        public DelegateCommand GoogleTappedCommand => _googleTappedCommand ?? (_googleTappedCommand = new DelegateCommand(GoogleTappedCommandHandler));
        public DelegateCommand HauweiTappedCommand => _hauweiTappedCommand ?? (_hauweiTappedCommand = new DelegateCommand(HauweiTappedCommandHandler));

        /// <summary>
        /// SetProperty stores the value and raises PropertyChanged only when the new value differs
        /// from the current one.
        /// </summary>
        public bool AppleBadge { get => _appleBadge; set => SetProperty(ref _appleBadge, value); }
        public bool HuaweiBadge { get => _huaweiBadge; set => SetProperty(ref _huaweiBadge, value); }
        public bool GoogleBadge { get => _googleBadge; set => SetProperty(ref _googleBadge, value); }
        public bool DeviceNotRegistered { get => _deviceNotRegistered; set => SetProperty(ref _deviceNotRegistered, value); }
        public bool NoDevicesFound { get => _noDevicesFound; set => SetProperty(ref _noDevicesFound, value); }
        public string YoutubeThumbnail { get => _youtubeThumbnail; set => SetProperty(ref _youtubeThumbnail, value); }
    }
}
