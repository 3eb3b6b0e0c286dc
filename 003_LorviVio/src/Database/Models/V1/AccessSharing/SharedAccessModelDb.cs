/*
 * Stores one shared access record for SQLite through sqlite-net, with SQLiteNetExtensions
 * attributes linking it to an owner, a list of users and a list of time window collections. Update
 * merges a freshly received record into one already held in the session. It overwrites the scalar
 * fields and refreshes or creates the owner. It then merges users by phone number rather than
 * replacing the list, so users missing from the source are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorviVio.Enums.AccessSharing;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V1.AccessSharing;

public class SharedAccessModelDb
{
    [PrimaryKey]
    [AutoIncrement]
    public int Id { get; set; }
    // The Version of the Shared Access
    public int Version { get; set; }
    
    public DateTime? CreatedDateUtc { get;set; }
    public DateTime? LastModifiedDateUtc { get;set; }
    public bool? AccessRevoked { get; set; }
    public DateTime? AccessRevokedDateUtc { get; set; }
    public ShareDeviceTypeEnum ShareDeviceType { get; set; }
    public Guid Guid { get; set; }
    public AccessTypeEnum Type { get; set; }
    public string DeviceName { get; set; }
    public DateTime? StartTimeUtc { get; set; }
    public DateTime? EndTimeUtc { get; set; }
    public int? MaximumTriggerCount { get; set; }
    public int? UltraDeviceId { get; set; }
    public string SmartSerialNumber { get; set; }
    /// <summary>
    /// With CascadeOperation.All, the extension library's WithChildren reads, inserts and deletes
    /// also cover these user rows, which point back through SharedAccessId.
    /// </summary>
    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<SharedAccessUserModelDb> Users { get; set; }

    /// <summary>
    /// OwnerId holds the owner row's key. Update never sets it, and leaves it to the cascade on
    /// Owner.
    /// </summary>
    [ForeignKey(typeof(SharedAccessOwnerModelDb))]
    public int OwnerId { get; set; }

    [OneToOne(CascadeOperations = CascadeOperation.All)]
    public SharedAccessOwnerModelDb Owner { get; set; }

    public string SerializedSharedAccessPayload { get; set; }
    
    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<TimeWindowCollectionDb> TimeWindowCollections { get; set; }

    public bool? AccessRevokedByAdministrator { get; set; }
    public DateTime? AccessRevokedByAdministratorDateUtc { get; set; }
    
    /// <summary>
    /// Expects source.Owner, source.Owner.User, source.Users and destination.Users to be non-null,
    /// and in the owner-exists branch destination.Owner.User too. Id and OwnerId are not copied, so
    /// the destination keeps its own keys.
    /// </summary>
    public static void Update(SharedAccessModelDb source, ref SharedAccessModelDb destination)
    {
        destination.Version = source.Version;
        destination.CreatedDateUtc = source.CreatedDateUtc;
        destination.LastModifiedDateUtc = source.LastModifiedDateUtc;
        destination.AccessRevoked = source.AccessRevoked;
        destination.AccessRevokedDateUtc = source.AccessRevokedDateUtc;
        destination.Guid = source.Guid;
        destination.Type = source.Type;
        destination.ShareDeviceType = source.ShareDeviceType;
        destination.DeviceName = source.DeviceName;
        destination.StartTimeUtc = source.StartTimeUtc;
        destination.EndTimeUtc = source.EndTimeUtc;
        destination.MaximumTriggerCount = source.MaximumTriggerCount;
        destination.UltraDeviceId = source.UltraDeviceId;
        destination.SmartSerialNumber = source.SmartSerialNumber;
        destination.SerializedSharedAccessPayload = source.SerializedSharedAccessPayload;
        // This assigns the list reference, so afterwards both records share the same List
        // instance.
        destination.TimeWindowCollections = source.TimeWindowCollections;
        destination.AccessRevokedByAdministrator = source.AccessRevokedByAdministrator;
        destination.AccessRevokedByAdministratorDateUtc = source.AccessRevokedByAdministratorDateUtc;
        
        // An existing owner only gets its notification flag and three user fields refreshed. Name,
        // Number, CountryCode and the dates stay as they were.
        if (destination.Owner != null)
        {
            destination.Owner.NotificationsEnabled = source.Owner.NotificationsEnabled;
            destination.Owner.User.OneSignalPlayerId = source.Owner.User.OneSignalPlayerId;
            destination.Owner.User.PreferredLanguage = source.Owner.User.PreferredLanguage;
            destination.Owner.User.AppBuildTypeEnum = source.Owner.User.AppBuildTypeEnum;
        }
        else
        {
            // The new owner and user are built with Ids left at zero and hold copies of the
            // source's values rather than the source objects.
            destination.Owner = new SharedAccessOwnerModelDb
            {
                Name = source.Owner.Name,
                NotificationsEnabled = source.Owner.NotificationsEnabled,
                User = new UserModelDb
                {
                    CountryCode = source.Owner.User.CountryCode,
                    CreatedDateUtc = source.Owner.User.CreatedDateUtc,
                    Deleted = source.Owner.User.Deleted,
                    DeletedDateUtc = source.Owner.User.DeletedDateUtc,
                    LastModifiedDateUtc = source.Owner.User.LastModifiedDateUtc,
                    Number = source.Owner.User.Number,
                    OneSignalPlayerId = source.Owner.User.OneSignalPlayerId,
                    PreferredLanguage = source.Owner.User.PreferredLanguage,
                    AppBuildTypeEnum = source.Owner.User.AppBuildTypeEnum
                }
            };
        }
        
        var newUsers = source.Users;
        var sessionUsers = destination.Users;
        
        // Example: the destination holds numbers A and B and the source holds B and C. B is
        // updated in place, C is appended, and A stays, which gives A, B, C. The first destination
        // entry with a matching number wins.
        foreach (var newUser in newUsers)
        {
            var sessionUser = sessionUsers.FirstOrDefault(x => x.User.Number == newUser.User.Number);

            if (sessionUser != null)
            {
                sessionUser.Accepted = newUser.Accepted;
                sessionUser.CurrentTriggerCount = newUser.CurrentTriggerCount;
                sessionUser.Removed = newUser.Removed;
                sessionUser.RemovedDateUtc = newUser.RemovedDateUtc;
                sessionUser.Name = newUser.Name;
                sessionUser.User.LastModifiedDateUtc = newUser.User.LastModifiedDateUtc;
                sessionUser.User.Deleted = newUser.User.Deleted;
                sessionUser.User.DeletedDateUtc = newUser.User.DeletedDateUtc;
                sessionUser.User.OneSignalPlayerId = newUser.User.OneSignalPlayerId;
                sessionUser.User.PreferredLanguage = newUser.User.PreferredLanguage;
                sessionUser.User.AppBuildTypeEnum = newUser.User.AppBuildTypeEnum;
            }

            if (sessionUser == null)
            {
                // Zeroing these keys drops the source's row ids. The same newUser object now sits
                // in both the source and destination lists.
                newUser.Id = 0;
                newUser.UserId = 0;
                newUser.User.Id = 0;
                sessionUsers.Add(newUser);
            }
        }
    }
}
