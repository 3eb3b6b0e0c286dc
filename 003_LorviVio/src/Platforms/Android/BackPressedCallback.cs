using AndroidX.Activity;

namespace LorviVio.Platforms.Android
{
    /// <summary>
    /// From Android 13 the system sends back presses to the dispatcher instead of
    /// Activity.OnBackPressed; this hands them to the activity's own handling (pop the page, or tap
    /// again to exit).
    /// </summary>
    public class BackPressedCallback : OnBackPressedCallback
    {
        private readonly global::Android.App.Activity _activity;

        public BackPressedCallback(global::Android.App.Activity activity) : base(true)
        {
            _activity = activity;
        }

        public override void HandleOnBackPressed()
        {
            _activity.OnBackPressed();
        }
    }
}
