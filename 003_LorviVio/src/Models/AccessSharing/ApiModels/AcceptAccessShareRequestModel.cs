/*
 * Request body that answers a shared access invitation by its Guid. Accepted carries the answer,
 * along with the accepting phone's number and identifier, push player id, language and build type.
 */
using LorviVio.Enums;

namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class AcceptAccessShareRequestModel
    {
        public Guid Guid { get; set; }
        public bool Accepted { get; set; }
        public string AcceptingNumber { get; set; }
        public string PhoneMacAddress { get; set; }
        public DateTime? LastModifiedDateUtc { get; set; }
        public string? OneSignalPlayerId { get; set; }
        public LanguageTranslationEnum PreferredLanguage { get; set; }
        public AppBuildTypeEnum? AppBuildTypeEnum { get; set; }
    }
}
