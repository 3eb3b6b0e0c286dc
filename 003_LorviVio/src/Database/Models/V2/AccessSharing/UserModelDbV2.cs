/*
 * Stores a phone user referenced by both owner and share user rows, with the country code,
 * deletion state, push player id, language and app build type.
 */
using SQLite;
using LorviVio.Enums;

namespace LorviVio.Database.Models.V2.AccessSharing
{
    public class UserModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime? CreatedDateUtc { get; set; }

        /// <summary>
        /// Number is indexed and is the key SharedAccessModelDbV2.Update matches users by, with
        /// exact string equality, so two spellings of one number stay distinct.
        /// </summary>
        [Indexed]
        public string Number { get; set; }

        public string CountryCode { get; set; }

        public bool? Deleted { get; set; }

        public DateTime? DeletedDateUtc { get; set; }

        public DateTime? LastModifiedDateUtc { get; set; }

        public string OneSignalPlayerId { get; set; }

        public LanguageTranslationEnum PreferredLanguage { get; set; }

        /// <summary>
        /// The type is fully qualified because the property carries the same name as the enum.
        /// </summary>
        public LorviVio.Enums.AppBuildTypeEnum? AppBuildTypeEnum { get; set; }
    }
}
