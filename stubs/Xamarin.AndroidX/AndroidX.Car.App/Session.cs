// Plain stand-ins for Xamarin.AndroidX.Car.App.App's Session, CarAppService and CarToast (no Android): the
// car app service makes a session per car connection, the session its own car context and first screen;
// a car toast shown is recorded with its text.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using AndroidX.Car.App.Validation;
using Java.Interop;

namespace AndroidX.Car.App
{
    [Register ("androidx/car/app/Session", DoNotGenerateAcw = true)]
    public abstract class Session : Java.Lang.Object
    {
        protected Session ()
        {
        }

        public CarContext CarContext { get; } = new ();

        public abstract Screen OnCreateScreen (Intent? intent);
    }

    [Register ("androidx/car/app/CarAppService", DoNotGenerateAcw = true)]
    public abstract class CarAppService : Android.App.Service
    {
        protected CarAppService ()
        {
        }

        public abstract HostValidator CreateHostValidator ();

        public abstract Session OnCreateSession ();

        public override IBinder? OnBind (Intent? intent) => null;
    }

    [Register ("androidx/car/app/CarToast", DoNotGenerateAcw = true)]
    public class CarToast : Java.Lang.Object
    {
        public const int LengthShort = 0;
        public const int LengthLong = 1;

        CarToast (string text, int duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }

        public int Duration { get; }

        public static CarToast MakeText (CarContext carContext, string text, int duration) => new (text, duration);

        public void Show ()
        {
            JavaCalls.Record ("androidx/car/app/CarToast", "show.()V", this, Text, Duration);
        }
    }
}
