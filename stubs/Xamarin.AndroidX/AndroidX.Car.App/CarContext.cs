// Plain stand-in for Xamarin.AndroidX.Car.App.App's AndroidX.Car.App.CarContext (no Android): the context
// of a car session, with its screen stack; a permission request from the car is recorded and granted (the
// user allows on the phone), then the listener is told.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Java.Interop;

namespace AndroidX.Car.App
{
    [Register ("androidx/car/app/CarContext", DoNotGenerateAcw = true)]
    public class CarContext : ContextWrapper
    {
        internal CarContext ()
        {
            ScreenManager = new ScreenManager ();
        }

        internal ScreenManager ScreenManager { get; }

        public void RequestPermissions (IList<string> permissions, IOnRequestPermissionsListener callback)
        {
            JavaCalls.Record ("androidx/car/app/CarContext", "requestPermissions.(Ljava/util/List;Landroidx/car/app/OnRequestPermissionsListener;)V", this, string.Join (",", permissions), callback);
            lock (GrantedPermissions)
                GrantedPermissions.UnionWith (permissions);
            callback.OnRequestPermissionsResult (permissions.Where (p => CheckSelfPermission (p) == Permission.Granted).ToList ()!, new List<string?> ());
        }
    }

    [Register ("androidx/car/app/OnRequestPermissionsListener", DoNotGenerateAcw = true)]
    public interface IOnRequestPermissionsListener : IJavaObject
    {
        void OnRequestPermissionsResult (IList<string?> grantedPermissions, IList<string?> rejectedPermissions);
    }
}
