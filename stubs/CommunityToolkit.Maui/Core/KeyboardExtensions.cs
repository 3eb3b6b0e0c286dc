// Stands in for CommunityToolkit.Maui.Core.Platform's ShowKeyboardAsync/HideKeyboardAsync: with no soft keyboard,
// showing it focuses the input (typing goes there) and hiding it takes the focus away.
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Core.Platform;

public static class KeyboardExtensions
{
    public static Task<bool> ShowKeyboardAsync(this ITextInput targetView, CancellationToken token = default) =>
        Task.FromResult(targetView is VisualElement element && element.Focus());

    public static Task<bool> HideKeyboardAsync(this ITextInput targetView, CancellationToken token = default)
    {
        if (targetView is not VisualElement element)
            return Task.FromResult(false);
        element.Unfocus();
        return Task.FromResult(true);
    }
}
