namespace LorviVio.Models;

/// <summary>
/// One ringtone of the phone, by its position in the ringtone list.
/// </summary>
public class CustomRingtoneModel
{
    public int Index { get; set; }
    public string Title { get; set; }
}
