using BoilerplateGenerator;
using LorviVio.Models;

namespace LorviVio.Controls.DeviceAdminFrame;

public partial class DeviceAdminFrame
{
    public DeviceAdminFrame()
    {
        InitializeComponent();
    }

    [BindableObjectProperty]
    public string Title { get; set; } = "";

    /// <summary>
    /// Default holds empty strings so the template's AdminUserItem.Name, PhoneNumber and
    /// LastConnected bindings have values before one is set.
    /// </summary>
    [BindableObjectProperty]
    public AdminModel AdminUserItem { get; set; } = new AdminModel() 
    { 
        Name = "",PhoneNumber = "", LastConnected = ""
    };
}
