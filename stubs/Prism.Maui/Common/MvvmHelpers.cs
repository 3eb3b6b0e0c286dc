// Stands in for Prism.Common.MvvmHelpers: calls a Prism interface on a view and on its view model.
using Microsoft.Maui.Controls;

namespace Prism.Common;

public static class MvvmHelpers
{
    public static void InvokeViewAndViewModelAction<T>(object? view, Action<T> action) where T : class
    {
        if (view is T viewAction)
            action(viewAction);
        if (view is BindableObject { BindingContext: T viewModelAction } && !ReferenceEquals(viewModelAction, view))
            action(viewModelAction);
    }
}
