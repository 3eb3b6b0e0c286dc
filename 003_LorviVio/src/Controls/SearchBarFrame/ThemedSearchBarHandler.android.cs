/*
 * Extends the search bar handler so that IconColor tints the native Android search icon.
 */
using Android.Widget;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace LorviVio.Controls.SearchBarFrame;
public class ThemedSearchBarHandler : SearchBarHandler
{
    static ThemedSearchBarHandler()
    {
        // The mapping key must match the IconColor property name, or color changes never reach
        // MapIconColor.
        Mapper.AppendToMapping("IconColor", MapIconColor);
    }

    static void MapIconColor(ISearchBarHandler handler, ISearchBar view)
    {
        try
        {
            if (view is not ThemedSearchBar themedSearchBar)
            {
                return;
            }

            if (handler is not ThemedSearchBarHandler binder)
            {
                return;
            }

            // If the icon is not found by its resource id, nothing is tinted; any exception is
            // written to the console instead of being thrown.
            var searchIcon = ((global::Android.Views.View)binder.PlatformView).FindViewById(Resource.Id.searchback_icon) as ImageView;
            searchIcon?.SetColorFilter(themedSearchBar.IconColor.ToPlatform());
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
        }
    }
}
