/*
 * Builds the favorites list row: each item gets a ViewCell hosting an ActionStatusFrame bound to
 * that item.
 */
using Microsoft.Maui.Controls;
using LorviVio.Controls.ActionStatusFrame;
using LorviVio.ViewModels.HomePage.Favorites;

namespace LorviVio.Views.HomePage;

public partial class FavoritesTab : ContentView
{
    private static DataTemplate CreateFavoriteItemTemplate()
    {
        // The factory runs for each cell created, so every row gets its own frame instance.
        return new DataTemplate(() =>
        {
            ActionStatusFrame actionStatusFrame = new ActionStatusFrame();
            // "." binds the whole item as the frame's status model.
            actionStatusFrame.SetBinding(ActionStatusFrame.ActionStatusModelProperty, new Binding("."));
            // Takes the control template from the nearest ancestor whose binding context is a
            // FavoritesTabViewModel, so all rows share one layout.
            actionStatusFrame.SetBinding(TemplatedView.ControlTemplateProperty, new Binding(
                "ActionStatusFrameLayoutControlTemplate",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(FavoritesTabViewModel))));
            ViewCell viewCell = new ViewCell();
            viewCell.View = actionStatusFrame;
            return viewCell;
        });
    }
}
