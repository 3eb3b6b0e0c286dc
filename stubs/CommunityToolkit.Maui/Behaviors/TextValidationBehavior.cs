// Stands in for CommunityToolkit.Maui's TextValidationBehavior, EmailValidationBehavior and ValidationFlags:
// checks the text of the attached input, writes IsValid back and applies InvalidStyle while invalid.
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

[Flags]
public enum ValidationFlags
{
    ValidateOnValueChanged = 1
}

public class TextValidationBehavior : BaseBehavior<InputView>
{
    /// <summary>
    /// ValidateOnValueChanged is the only flag here and also the default, so text is checked on
    /// every change; the toolkit's ValidationFlags has more members, and its validation behaviors
    /// default to validating on unfocusing.
    /// </summary>
    public static readonly BindableProperty FlagsProperty =
        BindableProperty.Create(nameof(Flags), typeof(ValidationFlags), typeof(TextValidationBehavior), ValidationFlags.ValidateOnValueChanged);

    public static readonly BindableProperty InvalidStyleProperty =
        BindableProperty.Create(nameof(InvalidStyle), typeof(Style), typeof(TextValidationBehavior));

    public static readonly BindableProperty IsValidProperty =
        BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(TextValidationBehavior), false, BindingMode.OneWayToSource);

    public static readonly BindableProperty MinimumLengthProperty =
        BindableProperty.Create(nameof(MinimumLength), typeof(int), typeof(TextValidationBehavior), 0);

    public static readonly BindableProperty MaximumLengthProperty =
        BindableProperty.Create(nameof(MaximumLength), typeof(int), typeof(TextValidationBehavior), int.MaxValue);

    public static readonly BindableProperty RegexPatternProperty =
        BindableProperty.Create(nameof(RegexPattern), typeof(string), typeof(TextValidationBehavior));

    Style? validStyle;

    public ValidationFlags Flags
    {
        get => (ValidationFlags)GetValue(FlagsProperty);
        set => SetValue(FlagsProperty, value);
    }

    public Style? InvalidStyle
    {
        get => (Style?)GetValue(InvalidStyleProperty);
        set => SetValue(InvalidStyleProperty, value);
    }

    public bool IsValid
    {
        get => (bool)GetValue(IsValidProperty);
        set => SetValue(IsValidProperty, value);
    }

    public int MinimumLength
    {
        get => (int)GetValue(MinimumLengthProperty);
        set => SetValue(MinimumLengthProperty, value);
    }

    public int MaximumLength
    {
        get => (int)GetValue(MaximumLengthProperty);
        set => SetValue(MaximumLengthProperty, value);
    }

    public string? RegexPattern
    {
        get => (string?)GetValue(RegexPatternProperty);
        set => SetValue(RegexPatternProperty, value);
    }

    protected override void OnAttachedTo(InputView bindable)
    {
        base.OnAttachedTo(bindable);
        // The view's style at attach time serves as the valid style here, whereas the toolkit has
        // a separate ValidStyle property for that.
        validStyle = bindable.Style;
        bindable.TextChanged += OnTextChanged;
    }

    protected override void OnDetachingFrom(InputView bindable)
    {
        bindable.TextChanged -= OnTextChanged;
        base.OnDetachingFrom(bindable);
    }

    protected virtual bool IsTextValid(string text) =>
        text.Length >= MinimumLength && text.Length <= MaximumLength
        && (string.IsNullOrEmpty(RegexPattern) || Regex.IsMatch(text, RegexPattern));

    void OnTextChanged(object? sender, TextChangedEventArgs e)
    {
        if (View is null || !Flags.HasFlag(ValidationFlags.ValidateOnValueChanged))
            return;

        IsValid = IsTextValid(View.Text ?? string.Empty);
        // Handed to IsValid's binding also when unchanged: the bound value may have been set since by another binding.
        ApplyBindings();
        View.Style = IsValid ? validStyle : InvalidStyle ?? validStyle;
    }
}

public class EmailValidationBehavior : TextValidationBehavior
{
    static readonly Regex Email = new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    protected override bool IsTextValid(string text) => Email.IsMatch(text) && base.IsTextValid(text);
}
