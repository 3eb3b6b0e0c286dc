/*
 * Defines an accordion header control with label, warning-text, expanded and expandable bindable
 * properties, each registered by name with a default value through CreateBindableProperty, while
 * the constructor loads the XAML layout.
 */
using BoilerplateGenerator;

namespace LorviVio.Controls.AccordionControls;

public partial class AccordionHeaderItem
{
	public AccordionHeaderItem()
	{
		InitializeComponent();
	}

	[BindableObjectProperty(typeof(string))]
	public static readonly BindableProperty LabelProperty =
		CreateBindableProperty<string>("Label", "");

	[BindableObjectProperty(typeof(string))]
	public static readonly BindableProperty WarningTextProperty =
		CreateBindableProperty<string>("WarningText", "");
	
	/// <summary>
	/// Headers start collapsed by default, and IsExpandable below defaults to true.
	/// </summary>
	[BindableObjectProperty(typeof(bool))]
	public static readonly BindableProperty IsExpandedProperty =
		CreateBindableProperty<bool>("IsExpanded", false);

	[BindableObjectProperty(typeof(bool))]
	public static readonly BindableProperty IsExpandableProperty =
		CreateBindableProperty<bool>("IsExpandable", true);
}
