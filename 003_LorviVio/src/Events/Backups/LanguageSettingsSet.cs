namespace LorviVio.Events.Backups;

/// <summary>
/// Payload of LanguageSettingsSetEvent, sent after a restored backup's settings were applied.
/// </summary>
public class LanguageSettingsSet
{
    /// <summary>
    /// True when the restored language differs from the one in use.
    /// </summary>
    public bool NavigateToLanguageLoadingPage { get; set; }
}
