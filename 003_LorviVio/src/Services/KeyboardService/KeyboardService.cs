using Android.App;
using Application = Android.App.Application;
using Android.Content;
using Android.Views.InputMethods;
using Microsoft.Maui.ApplicationModel;
using LorviVio.Interfaces;

namespace LorviVio.Services.KeyboardService;

public class KeyboardService : IKeyboardService
{
   public void Show()
   {
      try
      {
         // Despite its name this hides the keyboard and clears focus.
         if (Application.Context.GetSystemService(Context.InputMethodService) is not InputMethodManager inputManager)
            return;

         var activity = Platform.CurrentActivity;
         var windowToken = activity?.CurrentFocus?.WindowToken;
         // A null window token is passed through when nothing has focus.
         inputManager.HideSoftInputFromWindow(windowToken, 0);

         if (activity == null) return;
         activity.Window?.DecorView.ClearFocus();
      }
      catch (Exception ex)
      {
         Console.WriteLine(ex);
      }
   }
}
