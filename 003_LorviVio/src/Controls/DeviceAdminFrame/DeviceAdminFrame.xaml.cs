/*
 * Code-behind for a control that loads its XAML-defined components when constructed and declares
 * two bindable properties, Title and AdminUserItem.
 */
using BoilerplateGenerator;
using LorviVio.Models;

namespace LorviVio.Controls.DeviceAdminFrame;

public partial class DeviceAdminFrame
{
    public DeviceAdminFrame()
    {
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TitleProperty = CreateBindableProperty<string>("Title", "");

    /// <summary>
    /// The default AdminUserItem is an AdminModel whose text fields are empty strings rather than
    /// null.
    /// </summary>
    [BindableObjectProperty(typeof(AdminModel))]
    public static readonly BindableProperty AdminUserItemProperty = CreateBindableProperty<AdminModel>("AdminUserItem", new AdminModel() 
    { 
        Name = "",PhoneNumber = "", LastConnected = ""
    });
}
