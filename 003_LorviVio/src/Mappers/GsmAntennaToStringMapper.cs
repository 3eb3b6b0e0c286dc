/*
 * Gives the localized label for the antenna choice; any value other than External shows the
 * Internal label.
 */
using LorviVio.Enums;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Mappers
{
    internal static class GsmAntennaToStringMapper
    {
        public static string Map(AntennaSelectionEnum antennaSelection) => antennaSelection switch
        {
            AntennaSelectionEnum.Internal => LanguageResource.Internal,
            AntennaSelectionEnum.External => LanguageResource.External,
            _ => LanguageResource.Internal,
        };
    }
}
