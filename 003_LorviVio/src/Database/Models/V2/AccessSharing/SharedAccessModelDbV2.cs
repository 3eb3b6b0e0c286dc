/*
 * Stores one shared access record as an SQLite row, linked through SQLite-Net Extensions
 * attributes to an owner row, share user rows and time window collection rows. Update merges a
 * source record into an existing destination graph. It copies the scalar fields and either
 * refreshes the existing owner or builds a new one. Share users are matched by phone Number:
 * matches are updated, unmatched new users are added unless marked removed, and destination users
 * missing from the source are dropped.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using LorviVio.Enums.AccessSharing;

namespace LorviVio.Database.Models.V2.AccessSharing
{
    /// <summary>
    /// Id is the table's own key and is never copied by Update, so the destination keeps its row
    /// identity.
    /// </summary>
    public class SharedAccessModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int Version { get; set; }

        public DateTime? CreatedDateUtc { get; set; }

        public DateTime? LastModifiedDateUtc { get; set; }

        public bool? AccessRevoked { get; set; }

        public DateTime? AccessRevokedDateUtc { get; set; }

        public ShareDeviceTypeEnum ShareDeviceType { get; set; }

        /// <summary>
        /// Guid is indexed, so looking records up by this value does not scan the whole table.
        /// </summary>
        [Indexed]
        public Guid Guid { get; set; }

        public AccessTypeEnum Type { get; set; }

        public string DeviceName { get; set; }

        public DateTime? StartTimeUtc { get; set; }

        public DateTime? EndTimeUtc { get; set; }

        public int? MaximumTriggerCount { get; set; }

        public int? UltraDeviceId { get; set; }

        public string SmartSerialNumber { get; set; }

        public string SerializedSharedAccessPayload { get; set; }

        /// <summary>
        /// CascadeOperation.All lets recursive insert, update, delete and read calls from the
        /// extensions carry on into the share user rows.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<SharedAccessUserModelDbV2> Users { get; set; }

        /// <summary>
        /// OwnerId is the foreign key that the Owner relationship below resolves against.
        /// </summary>
        [ForeignKey(typeof(SharedAccessOwnerModelDbV2))]
        public int OwnerId { get; set; }
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public SharedAccessOwnerModelDbV2 Owner { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<TimeWindowCollectionDbV2> TimeWindowCollections { get; set; }

        public bool? AccessRevokedByAdministrator { get; set; }

        public DateTime? AccessRevokedByAdministratorDateUtc { get; set; }

        //update
        public static void Update(SharedAccessModelDbV2 source, ref SharedAccessModelDbV2 destination)
        {
            //data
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
            // The list reference is assigned, not copied, so afterwards source and destination
            // share one list object and changes through either are seen by both.
            destination.TimeWindowCollections = source.TimeWindowCollections;
            destination.AccessRevokedByAdministrator = source.AccessRevokedByAdministrator;
            destination.AccessRevokedByAdministratorDateUtc = source.AccessRevokedByAdministratorDateUtc;

            //owner
            if (destination.Owner != null)
            {
                // Source.Owner, source.Owner.User and destination.Owner.User must be non-null here
                // or these lines throw. Only the notification flag and three user fields are
                // refreshed; Name, Number, CountryCode and the dates keep their existing values.
                // When destination.Owner is null, a new owner and user are built instead with
                // every listed field copied and Id and UserId left at 0.
                destination.Owner.NotificationsEnabled = source.Owner.NotificationsEnabled;
                destination.Owner.User.OneSignalPlayerId = source.Owner.User.OneSignalPlayerId;
                destination.Owner.User.PreferredLanguage = source.Owner.User.PreferredLanguage;
                destination.Owner.User.AppBuildTypeEnum = source.Owner.User.AppBuildTypeEnum;
            }
            else
            {
                //create owner
                destination.Owner = new SharedAccessOwnerModelDbV2()
                {
                    Name = source.Owner.Name,
                    NotificationsEnabled = source.Owner.NotificationsEnabled,
                    User = new UserModelDbV2()
                    {
                        CountryCode = source.Owner.User.CountryCode,
                        CreatedDateUtc = source.Owner.User.CreatedDateUtc,
                        Deleted = source.Owner.User.Deleted,
                        DeletedDateUtc = source.Owner.User.DeletedDateUtc,
                        LastModifiedDateUtc = source.Owner.User.LastModifiedDateUtc,
                        Number = source.Owner.User.Number,
                        OneSignalPlayerId = source.Owner.User.OneSignalPlayerId,
                        PreferredLanguage = source.Owner.User.PreferredLanguage,
                        AppBuildTypeEnum = source.Owner.User.AppBuildTypeEnum,
                    },
                };
            }

            //users
            var newUsers = source.Users;
            // ExistingUsers is the destination's own list, so every Add and Remove below changes
            // destination.Users directly; both lists must be non-null.
            var existingUsers = destination.Users;

            //loop new users
            foreach (var newUser in newUsers)
            {
                //existing
                var foundUser = existingUsers.FirstOrDefault(x => x.User.Number == newUser.User.Number);
                // The match uses plain string equality on User.Number, and FirstOrDefault takes
                // the first hit. If the destination holds two users with the same number, only the
                // first is updated.
                if (foundUser != null)
                {
                    //update
                    foundUser.Accepted = newUser.Accepted;
                    // A source user marked Removed still updates its match here, so an existing
                    // user becomes flagged as removed rather than being dropped.
                    foundUser.CurrentTriggerCount = newUser.CurrentTriggerCount;
                    foundUser.Removed = newUser.Removed;
                    foundUser.RemovedDateUtc = newUser.RemovedDateUtc;

                    foundUser.Name = newUser.Name;
                    foundUser.User.LastModifiedDateUtc = newUser.User.LastModifiedDateUtc;
                    foundUser.User.Deleted = newUser.User.Deleted;
                    foundUser.User.DeletedDateUtc = newUser.User.DeletedDateUtc;
                    foundUser.User.OneSignalPlayerId = newUser.User.OneSignalPlayerId;
                    foundUser.User.PreferredLanguage = newUser.User.PreferredLanguage;
                    foundUser.User.AppBuildTypeEnum = newUser.User.AppBuildTypeEnum;
                }

                //new
                if (foundUser == null)
                {
                    //don't add removed user
                    if (newUser.Removed != true)
                    {
                        // Zeroing the keys makes the extensions treat this object as a new row on
                        // insert. This is the same object that sits in source.Users, so the source
                        // user's Ids are zeroed too.
                        newUser.Id = 0;
                        newUser.UserId = 0;
                        newUser.User.Id = 0;

                        // The destination list now holds the source's user object itself, not a
                        // copy.
                        existingUsers.Add(newUser);
                    }
                }
            }

            //remove users that doesn't exist on share setup row
            foreach (var x in existingUsers.Select(existingUser => new { existingUser, userStillExists = newUsers.Any(x => x.User.Number == existingUser.User.Number) }).Where(x => !x.userStillExists).Select(x => x.existingUser).ToList())
            {
                // ToList materialises the users to drop before any Remove, so the list is not
                // changed while it is being enumerated. Example: destination {A, B}, source {B
                // removed, C, D removed}: B is updated with Removed true, C is appended, D is
                // skipped, then A is removed, leaving {B, C}.
                existingUsers.Remove(x);
            }
        }
    }
}
