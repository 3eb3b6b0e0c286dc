namespace LorviVio.Platforms.Android.Widget;

/// <summary>
/// One favourite shown on the home-screen widget. It travels as JSON in the tap intent's extra
/// (WidgetProvider.GateTriggerIntentExtraKey) to WidgetForegroundService; the shape is version
/// WidgetProvider.WidgetFavoriteTriggerVersion.
/// </summary>
public class WidgetFavoriteTrigger
{
    public int FavoriteId { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// For GSM devices this is the IO number, for the others the trigger id.
    /// </summary>
    public int TriggerId { get; set; }
    public string OperatorName { get; set; }
    public Guid OperatorUuid { get; set; }
    public string IconUri { get; set; }
    public string MappedIconUri { get; set; }
    public bool IsGsmDevice { get; set; }
    /// <summary>
    /// One-based slot on the widget (trigger_1_id to trigger_8_id).
    /// </summary>
    public int WidgetIndex { get; set; }
}
