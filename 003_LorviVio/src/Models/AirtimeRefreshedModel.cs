namespace LorviVio.Models;

/// <summary>
/// The airtime balance message a GSM device sent, e.g. "Call: 12 SMS: 30".
/// </summary>
public class AirtimeRefreshedModel
{
    public int DeviceId { get; set; }
    public string AirtimeMessage { get; set; }
}
