/*
 * Refreshes the app's home-screen widgets by finding every widget instance bound to WidgetProvider
 * and passing their ids to WidgetProvider.Update. It does nothing when no widget is placed and
 * writes exceptions to the console.
 */
using Android.Appwidget;
using Android.App;
using Application = Android.App.Application;
using Android.Content;
using Java.Lang;
using LorviVio.Interfaces;
using LorviVio.Platforms.Android.Widget;

namespace LorviVio.Services;
public class WidgetUpdateService : IWidgetUpdateService
{
   public void SendWidgetUpdateRequest()
   {
      try
      {
         var context = Application.Context;

         AppWidgetManager? widgetManager = AppWidgetManager.GetInstance(context);

         // The component is named after the Java class that backs the managed WidgetProvider type.
         ComponentName componentName = new(context, Class.FromType(typeof(WidgetProvider)).Name);

         int[]? ids = widgetManager?.GetAppWidgetIds(componentName);

         if (ids == null || ids.Length == 0)
         {
            return;
         }
         WidgetProvider.Update(context, widgetManager, ids);

      }
      catch (System.Exception ex)
      {
         System.Console.WriteLine("WIDGET SERVICE: EXCEPTION " + ex.Message);
      }
   }
}
