/*
 * Email input control whose keyboard focus a binding can drive: setting the bindable EntrySetFocus
 * to true focuses the inner Entry, and setting it to false unfocuses it.
 */
using LorviVio.Enums;

namespace LorviVio.Controls.FormControls;

public partial class EmailEntry : BaseEntry
{
    public EmailEntry()
    {
        InitializeComponent();
    }
    [BoilerplateGenerator.BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty EntrySetFocusProperty = CreateBindableProperty<bool>(
    propertyName: nameof(EntrySetFocus),
    defaultValue: default,
    propertyChanged: EntryFocusChanged);

    public bool EntrySetFocus
    {
        get { return (bool)GetValue(EntrySetFocusProperty); }
        set { SetValue(EntrySetFocusProperty, value); }
    }

    static void EntryFocusChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // A null new value or bindable is ignored, so the cast and unboxing below never see null.
        if (newValue is null || bindable is null)
            return;

        EmailEntry nameEntry = (EmailEntry)bindable;

        if ((bool)newValue)
            nameEntry.Entry.Focus();
        else
            nameEntry.Entry.Unfocus();
    }
}
