/*
 * Supplies a list item template whose rows are empty cells, each 100 units high.
 */
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Extensions;
using MauiIcons.Core;
using MauiIcons.Material.Outlined;
using LorviVio.AndroidBindingsXamarin.Controllers;
using LorviVio.CustomControls;
using LorviVio.Interfaces;
using LorviVio.Models.Data;
using LorviVio.Models.Managers;
using LorviVio.Popups;
using LorviVio.Utilities;
using Syncfusion.Maui.Popup;

namespace LorviVio.Views.AddSmartDevice;


public partial class AddSmartDevicePage : ContentPage
{

    DataTemplate LoadDataTemplate()
    {
        // The factory runs once per instantiation, so each row gets its own layout and cell.
        return new DataTemplate(() =>
        {
            // With no children, HeightRequest alone gives the row its size.
            StackLayout l = new()
            {
                HeightRequest = 100,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };

            // The layout is wrapped in a ViewCell for cell-based lists.
            ViewCell c = new()
            {
                View = l
            };

            return c;
        });
    }
}
