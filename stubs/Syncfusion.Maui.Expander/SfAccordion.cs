// Stands in for Syncfusion.Maui.Accordion (assembly Syncfusion.Maui.Expander): SfAccordion stacks its
// AccordionItems (children, also through BindableLayout) ItemSpacing apart; an item shows its Header and,
// while IsExpanded, its Content. Tapping a header (a TapGestureRecognizer whose Command toggles IsExpanded)
// expands or collapses the item; in ExpandMode.Single expanding one collapses the others.
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Expander;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Accordion")]

namespace Syncfusion.Maui.Accordion;

public enum AccordionExpandMode { Single, Multiple }

public class SfAccordion : VerticalStackLayout
{
    public static readonly BindableProperty ExpandModeProperty =
        BindableProperty.Create(nameof(ExpandMode), typeof(AccordionExpandMode), typeof(SfAccordion), AccordionExpandMode.Single);
    /// <summary>
    /// HeaderIconPosition is stored but no expand icon is drawn and items open and close without
    /// animation, while Syncfusion's accordion shows an arrow at the start or end of each header.
    /// </summary>
    public static readonly BindableProperty HeaderIconPositionProperty =
        BindableProperty.Create(nameof(HeaderIconPosition), typeof(ExpanderIconPosition), typeof(SfAccordion), ExpanderIconPosition.End);
    public static readonly BindableProperty ItemSpacingProperty =
        BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(SfAccordion), 0d,
            propertyChanged: (b, o, n) => ((SfAccordion)b).Spacing = (double)n);

    public SfAccordion() => LicenseNotice.Validate();

    public AccordionExpandMode ExpandMode { get => (AccordionExpandMode)GetValue(ExpandModeProperty); set => SetValue(ExpandModeProperty, value); }
    public ExpanderIconPosition HeaderIconPosition { get => (ExpanderIconPosition)GetValue(HeaderIconPositionProperty); set => SetValue(HeaderIconPositionProperty, value); }
    public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }

    internal void OnItemExpanded(AccordionItem expanded)
    {
        if (ExpandMode == AccordionExpandMode.Single)
            foreach (var item in Children.OfType<AccordionItem>().Where(item => item != expanded))
                item.IsExpanded = false;
    }
}

[ContentProperty(nameof(Content))]
public class AccordionItem : VerticalStackLayout
{
    public static readonly BindableProperty HeaderProperty = Create(nameof(Header), typeof(View), null);
    public static readonly BindableProperty ContentProperty = Create(nameof(Content), typeof(View), null);
    public static readonly BindableProperty IsExpandedProperty = Create(nameof(IsExpanded), typeof(bool), false, BindingMode.TwoWay);

    static BindableProperty Create(string name, Type type, object? defaultValue, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, type, typeof(AccordionItem), defaultValue, mode, propertyChanged: (b, o, n) => ((AccordionItem)b).Update(name));

    readonly ContentView _header = new();

    public AccordionItem()
    {
        _header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) });
        Add(_header);
    }

    public View? Header { get => (View?)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

    void Update(string property)
    {
        _header.Content = Header;
        while (Count > 1)
            RemoveAt(1);
        if (IsExpanded && Content != null)
            Add(Content);
        if (property == nameof(IsExpanded) && IsExpanded)
            (Parent as SfAccordion)?.OnItemExpanded(this);
    }
}
