using BoilerplateGenerator;

namespace LorviVio.Controls.AccordionControls;

public partial class AccordionHeaderItem
{
	public AccordionHeaderItem()
	{
		InitializeComponent();
	}

	[BindableObjectProperty]
	public static readonly BindableProperty LabelProperty =
		CreateBindableProperty<string>(defaultValue: "");

	[BindableObjectProperty]
	public static readonly BindableProperty WarningTextProperty =
		CreateBindableProperty<string>(defaultValue: "");
	
	/// <summary>
	/// Drives only the arrow glyph via a converter in the template; the header never toggles it
	/// itself, so the owner must set it.
	/// </summary>
	[BindableObjectProperty]
	public static readonly BindableProperty IsExpandedProperty =
		CreateBindableProperty<bool>(defaultValue: false);

	/// <summary>
	/// Defaults to true, so the arrow shows unless a section opts out.
	/// </summary>
	[BindableObjectProperty]
	public static readonly BindableProperty IsExpandableProperty =
		CreateBindableProperty<bool>(defaultValue: true);
}
