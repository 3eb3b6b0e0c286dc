using LorviVio.Resources.LanguageResources;

namespace LorviVio.Mappers;

public static class IoStateToDescriptionMapper
{
    /// <summary>
    /// A GSM IO reports 1 when on and 0 when off; the IO's own state names describe those two states.
    /// </summary>
    public static string Map(int ioStateId, string onStateName, string offStateName) => ioStateId switch
    {
        1 => onStateName,
        0 => offStateName,
        _ => LanguageResource.Unknown
    };
}
