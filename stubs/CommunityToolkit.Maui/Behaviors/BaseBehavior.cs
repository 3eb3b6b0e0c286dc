// Stands in for CommunityToolkit.Maui's BaseBehavior: a behavior whose bindings see the attached element's BindingContext.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
{
    protected TView? View { get; private set; }

    protected override void OnAttachedTo(TView bindable)
    {
        base.OnAttachedTo(bindable);
        View = bindable;
        // Overwrites a BindingContext set on the behavior itself; the toolkit keeps one that was
        // set.
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnViewBindingContextChanged;
    }

    protected override void OnDetachingFrom(TView bindable)
    {
        bindable.BindingContextChanged -= OnViewBindingContextChanged;
        BindingContext = null;
        View = null;
        base.OnDetachingFrom(bindable);
    }

    void OnViewBindingContextChanged(object? sender, EventArgs e) => BindingContext = View?.BindingContext;
}
