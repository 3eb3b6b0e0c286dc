using BoilerplateGenerator;
using MauiIcons.Material.Outlined;

namespace LorviVio.Controls.AccessSharing;

/// <summary>
/// One fact of an access share summary: an icon, a value and a caption under it, e.g. the expiry
/// date above "Expires". IsWarning shows the icon and value in the fail colour.
/// </summary>
public partial class AccessShareSummaryItem : ContentView
{
    public AccessShareSummaryItem()
    {
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(MaterialOutlinedIcons?))]
    public static readonly BindableProperty IconProperty = CreateBindableProperty<MaterialOutlinedIcons?>("Icon", null);

    [BindableObjectProperty(typeof(double))]
    public static readonly BindableProperty IconSpacingProperty = CreateBindableProperty<double>("IconSpacing", 5d);

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty DescriptionProperty = CreateBindableProperty<string>("Description", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty ValueProperty = CreateBindableProperty<string>("Value", "");

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsWarningProperty = CreateBindableProperty<bool>("IsWarning", false);
}
