/*
 * Lets a binding move keyboard focus into or out of the inner Entry: changing EntrySetFocus to
 * true calls Focus on it, and changing it to false calls Unfocus.
 */
using BoilerplateGenerator;

namespace LorviVio.Controls.FormControls;

public partial class NameEntry : BaseEntry
{
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty EntrySetFocusProperty = CreateBindableProperty<bool>(nameof(EntrySetFocus), false, propertyChanged: EntryFocusChanged);

    public NameEntry()
    {
        InitializeComponent();
    }

    public bool EntrySetFocus
    {
        get => (bool)GetValue(EntrySetFocusProperty);
        set => SetValue(EntrySetFocusProperty, value);
    }

    private static void EntryFocusChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue == null || bindable == null)
            return;

        // This cast holds because the callback is registered only by this class's
        // EntrySetFocusProperty, so the bindable object is a NameEntry.
        var customEntry = (NameEntry)bindable;

        if ((bool)newValue)
            customEntry.Entry.Focus();
        else
            customEntry.Entry.Unfocus();
    }
}
