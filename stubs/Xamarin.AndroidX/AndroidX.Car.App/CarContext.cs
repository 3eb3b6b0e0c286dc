// Plain stand-in for Xamarin.AndroidX.Car.App.App's AndroidX.Car.App.CarContext (no Android): the context
// of a car session, with its screen stack; a permission request from the car is recorded and put to the
// person on the phone, then the listener is told the granted and the rejected ones.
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

        public async void RequestPermissions (IList<string> permissions, IOnRequestPermissionsListener callback)
        {
            JavaCalls.Record ("androidx/car/app/CarContext", "requestPermissions.(Ljava/util/List;Landroidx/car/app/OnRequestPermissionsListener;)V", this, string.Join (",", permissions), callback);
            if (PermissionPrompt != null)
                await PermissionPrompt (permissions);
            callback.OnRequestPermissionsResult (permissions.Where (p => CheckSelfPermission (p) == Permission.Granted).ToList ()!,
                permissions.Where (p => CheckSelfPermission (p) != Permission.Granted).ToList ()!);
        }
    }

    [Register ("androidx/car/app/OnRequestPermissionsListener", DoNotGenerateAcw = true)]
    public interface IOnRequestPermissionsListener : IJavaObject
    {
        void OnRequestPermissionsResult (IList<string?> grantedPermissions, IList<string?> rejectedPermissions);
    }
}
