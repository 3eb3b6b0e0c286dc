/*
 * Registers the app's Android Auto car app service under the IOT category and starts a new session
 * for each car connection.
 */
using Android.App;
using AndroidX.Car.App;
using AndroidX.Car.App.Validation;
using LorviVio.Platforms.Android.AndroidAuto.Sessions;

namespace LorviVio.Platforms.Android.AndroidAuto.Services
{
    [global::Android.App.Service(Exported = true), IntentFilter(["androidx.car.app.CarAppService"], Categories = ["androidx.car.app.category.IOT"])]
    internal class AndroidAutoCarAppService : CarAppService
    {
        /// <summary>
        /// Accepts only the car hosts listed in the hosts_allowlist_sample array resource.
        /// </summary>
        public override HostValidator CreateHostValidator()
        {
            return new HostValidator.Builder(ApplicationContext!)
                .AddAllowedHosts(Resource.Array.hosts_allowlist_sample)
                .Build();
        }

        /// <summary>
        /// Each host connection gets a fresh AndroidAutoSession, which picks the first screen.
        /// </summary>
        public override Session OnCreateSession()
        {
            return new AndroidAutoSession();
        }
    }
}
