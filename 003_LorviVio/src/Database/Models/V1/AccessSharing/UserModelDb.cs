/*
 * Holds the phone number, country code, deletion state and app details for one user, shared by
 * owner and user rows. CountryCode is a string here.
 */
using System;
using LorviVio.Enums;
using SQLite;

namespace LorviVio.Database.Models.V1.AccessSharing;

public class UserModelDb
{
    [PrimaryKey] [AutoIncrement]
    public int Id { get; set; }

    public DateTime? CreatedDateUtc { get; set; }
    public string Number { get; set; }
    public string CountryCode { get; set; }
    public bool? Deleted { get; set; }
    public DateTime? DeletedDateUtc { get; set; }
    public DateTime? LastModifiedDateUtc { get; set; }
    public string OneSignalPlayerId { get; set; }
    /// <summary>
    /// PreferredLanguage is not nullable, so a missing value reads back as the enum's zero member.
    /// </summary>
    public LanguageTranslationEnum PreferredLanguage { get; set; }
    public AppBuildTypeEnum? AppBuildTypeEnum { get; set; }
}
