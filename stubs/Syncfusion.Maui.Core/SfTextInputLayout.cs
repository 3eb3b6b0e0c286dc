// Stands in for Syncfusion.Maui.Core.SfTextInputLayout: an input view with its hint above and its
// helper text below, going to the "Normal", "Focused" and "Error" visual states as the real one does.

namespace Syncfusion.Maui.Core;

public enum ContainerType { Filled, Outlined, None }

[ContentProperty(nameof(Content))]
public class SfTextInputLayout : VerticalStackLayout
{
    public static readonly BindableProperty HintProperty = Create(nameof(Hint), typeof(string), null);
    public static readonly BindableProperty HelperTextProperty = Create(nameof(HelperText), typeof(string), null);
    public static readonly BindableProperty HasErrorProperty = Create(nameof(HasError), typeof(bool), false);
    /// <summary>
    /// ContainerType and Stroke are kept but never drawn, unlike Syncfusion's layout, which draws a
    /// filled or outlined container in the stroke color.
    /// </summary>
    public static readonly BindableProperty ContainerTypeProperty = Create(nameof(ContainerType), typeof(ContainerType), ContainerType.Filled);
    public static readonly BindableProperty ContainerBackgroundProperty = Create(nameof(ContainerBackground), typeof(Brush), null);
    public static readonly BindableProperty StrokeProperty = Create(nameof(Stroke), typeof(Color), null);
    public static readonly BindableProperty HintLabelStyleProperty = Create(nameof(HintLabelStyle), typeof(LabelStyle), null);
    public static readonly BindableProperty HelperLabelStyleProperty = Create(nameof(HelperLabelStyle), typeof(LabelStyle), null);
    public static readonly BindableProperty ContentProperty = Create(nameof(Content), typeof(View), null);

    static BindableProperty Create(string name, Type type, object? defaultValue) =>
        BindableProperty.Create(name, type, typeof(SfTextInputLayout), defaultValue,
            propertyChanged: (b, o, n) => ((SfTextInputLayout)b).Update(name, o));

    readonly Label _hint = new();
    readonly Label _helper = new();

    public SfTextInputLayout()
    {
        LicenseNotice.Validate();
        Add(_hint);
        Add(_helper);
    }

    public string? Hint { get => (string?)GetValue(HintProperty); set => SetValue(HintProperty, value); }
    public string? HelperText { get => (string?)GetValue(HelperTextProperty); set => SetValue(HelperTextProperty, value); }
    public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
    public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
    public Brush? ContainerBackground { get => (Brush?)GetValue(ContainerBackgroundProperty); set => SetValue(ContainerBackgroundProperty, value); }
    public Color? Stroke { get => (Color?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public LabelStyle? HintLabelStyle { get => (LabelStyle?)GetValue(HintLabelStyleProperty); set => SetValue(HintLabelStyleProperty, value); }
    public LabelStyle? HelperLabelStyle { get => (LabelStyle?)GetValue(HelperLabelStyleProperty); set => SetValue(HelperLabelStyleProperty, value); }
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

    /// <summary>The visual states the layout goes through (Normal, Focused, Error).</summary>
    public IList<VisualStateGroup> VisualStateManager
    {
        get => Microsoft.Maui.Controls.VisualStateManager.GetVisualStateGroups(this);
        set
        {
            SetValue(Microsoft.Maui.Controls.VisualStateManager.VisualStateGroupsProperty, value);
            GoToState();
        }
    }

    void Update(string property, object? oldValue)
    {
        switch (property)
        {
            // The hint is a fixed label above the input, where Syncfusion's layout shows it inside
            // the empty field and floats it up when the input gets focus.
            case nameof(Hint): _hint.Text = Hint; break;
            case nameof(HelperText): _helper.Text = HelperText; break;
            case nameof(HasError): GoToState(); break;
            case nameof(ContainerBackground): Background = ContainerBackground; break;
            case nameof(HintLabelStyle): _hint.SetBinding(Label.TextColorProperty, new Binding(nameof(LabelStyle.TextColor), source: HintLabelStyle)); break;
            case nameof(HelperLabelStyle): _helper.SetBinding(Label.TextColorProperty, new Binding(nameof(LabelStyle.TextColor), source: HelperLabelStyle)); break;
            case nameof(Content):
                if (oldValue is View old)
                {
                    old.Focused -= OnContentFocusChanged;
                    old.Unfocused -= OnContentFocusChanged;
                    Remove(old);
                }
                if (Content != null)
                {
                    Insert(1, Content);
                    Content.Focused += OnContentFocusChanged;
                    Content.Unfocused += OnContentFocusChanged;
                }
                break;
        }
    }

    void OnContentFocusChanged(object? sender, FocusEventArgs e) => GoToState();

    void GoToState() =>
        Microsoft.Maui.Controls.VisualStateManager.GoToState(this, HasError ? "Error" : Content?.IsFocused == true ? "Focused" : "Normal");
}
