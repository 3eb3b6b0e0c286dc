// Plain stand-in for Xamarin.AndroidX.AppCompat's AndroidX.AppCompat.App.AppCompatActivity (no Android):
// the activity base MAUI's activity derives from.
using System;
using Android.Runtime;

namespace AndroidX.AppCompat.App
{
    [Register ("androidx/appcompat/app/AppCompatActivity", DoNotGenerateAcw = true)]
    public class AppCompatActivity : AndroidX.Activity.ComponentActivity
    {
        public AppCompatActivity ()
        {
        }

        protected AppCompatActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }
}
