using LorviVio.Enums;

namespace LorviVio.Models;

/// <summary>
/// One demo device offered on the add-device page.
/// </summary>
public class DemoDeviceModel
{
    public ProductsEnum Product { get; set; }
    public string Name { get; set; }
    public string Image { get; set; }
    public string Description { get; set; }
}
