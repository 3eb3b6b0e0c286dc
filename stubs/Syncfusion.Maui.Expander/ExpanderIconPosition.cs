// Stands in for Syncfusion.Maui.Expander.ExpanderIconPosition: where an expander's or accordion item's
// expand icon sits in its header (None hides it).
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Expander")]

namespace Syncfusion.Maui.Expander;

public enum ExpanderIconPosition { Start, End, None }
