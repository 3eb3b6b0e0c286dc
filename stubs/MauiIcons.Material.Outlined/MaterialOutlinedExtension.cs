// Stands in for MauiIcons.Material.Outlined's MaterialOutlined markup extension ({icons:MaterialOutlined X} and
// {icons:MaterialOutlined Icon=X}): gives the icon value to the property it is set on, MauiIcon.Icon.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

[assembly: XmlnsDefinition("http://www.aathifmahir.com/dotnet/2022/maui/icons", "MauiIcons.Material.Outlined")]

namespace MauiIcons.Material.Outlined;

[ContentProperty(nameof(Icon))]
[AcceptEmptyServiceProvider]
public class MaterialOutlinedExtension : IMarkupExtension<MaterialOutlinedIcons>
{
    public MaterialOutlinedIcons Icon { get; set; }

    public MaterialOutlinedIcons ProvideValue(IServiceProvider serviceProvider) => Icon;

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
