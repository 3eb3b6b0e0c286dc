/*
 * Phone user record for access sharing: number, country code, deletion state, timestamps, push
 * player id, preferred language and app build type.
 */
using LorviVio.Enums;

namespace LorviVio.Models.AccessSharing
{
    public class UserModel
    {
        public DateTime? CreatedDateUtc { get; set; }
        public string Number { get; set; }
        public string CountryCode { get; set; }
        public bool? Deleted { get; set; }
        public DateTime? DeletedDateUtc { get; set; }
        public DateTime? LastModifiedDateUtc { get; set; }
        public string? OneSignalPlayerId { get; set; }
        public LanguageTranslationEnum PreferredLanguage { get; set; }
        public AppBuildTypeEnum? AppBuildTypeEnum { get; set; }
    }
}
