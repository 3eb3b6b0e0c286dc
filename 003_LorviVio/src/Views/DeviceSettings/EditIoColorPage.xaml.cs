/*
 * Partial page class whose constructor only builds its XAML-declared UI.
 */
namespace LorviVio.Views.DeviceSettings;

public partial class EditIoColorPage
{
    public EditIoColorPage()
    {
        InitializeComponent();
    }
}
