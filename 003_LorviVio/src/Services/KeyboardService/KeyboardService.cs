/*
 * Asks Android's input method manager to show the soft keyboard for the view that has focus in the
 * current activity. It does nothing if the manager is unavailable and writes any exception to the
 * console.
 */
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
         if (Application.Context.GetSystemService(Context.InputMethodService) is not InputMethodManager inputManager)
            return;

         // The keyboard types into the focused view; with nothing focused it is not shown.
         var focusedView = Platform.CurrentActivity?.CurrentFocus;
         if (focusedView == null) return;
         inputManager.ShowSoftInput(focusedView, ShowFlags.Implicit);
      }
      catch (Exception ex)
      {
         Console.WriteLine(ex);
      }
   }
}
