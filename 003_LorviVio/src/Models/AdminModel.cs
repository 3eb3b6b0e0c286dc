namespace LorviVio.Models;

/// <summary>
/// One administrator read from a device. Sdo devices give only Name, Flags and PhoneNumber.
/// </summary>
public class AdminModel
{
    public string Name { get; set; }
    public ushort Flags { get; set; }
    public string PhoneNumber { get; set; }
    public string LastConnected { get; set; }
    public string CompanyName { get; set; }
    public string PhoneNumber1 { get; set; }
    public string PhoneNumber2 { get; set; }
    public string Email { get; set; }
    public string Website { get; set; }
}
