// Plain stand-in for Xamarin.AndroidX.Car.App.App's AndroidX.Car.App.Validation.HostValidator (no Android):
// the hosts allowed to bind to the car app, given as a string-array resource of the app.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace AndroidX.Car.App.Validation
{
    [Register ("androidx/car/app/validation/HostValidator", DoNotGenerateAcw = true)]
    public sealed class HostValidator : Java.Lang.Object
    {
        HostValidator (IList<int> allowedHostsResources) => AllowedHostsResources = allowedHostsResources;

        public IList<int> AllowedHostsResources { get; }

        [Register ("androidx/car/app/validation/HostValidator$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Java.Lang.Object
        {
            readonly List<int> resources = new ();

            public Builder (Context context)
            {
            }

            public Builder AddAllowedHosts (int allowListedHostsRes)
            {
                resources.Add (allowListedHostsRes);
                return this;
            }

            public HostValidator Build () => new (resources);
        }
    }
}
