/*
 * Stores one backup entry: its name, owning user number, creation time, sync state and the backup
 * content as one serialized string. Update copies all eight non-key columns onto an existing row,
 * leaving Id unchanged.
 */
using LorviVio.Enums;
using SQLite;


namespace LorviVio.Database.Models.V2
{
    public class BackupModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int Version { get; set; }

        public string Name { get; set; }

        public string UserNumber { get; set; }

        public Guid Guid { get; set; }

        public DateTime CreatedDate { get; set; }

        public bool IsSynced { get; set; }

        /// <summary>
        /// LastSyncDate is nullable, so a row can exist with no recorded sync time while IsSynced
        /// is still stored on its own.
        /// </summary>
        public DateTime? LastSyncDate { get; set; }

        /// <summary>
        /// The content stays an opaque string here; nothing in this class parses it, and Update
        /// copies it whole.
        /// </summary>
        public string SerializedVersionedBackup { get; set; }

        //constructor
        public BackupModelDbV2()
        {
        }

        //update
        public static void Update(BackupModelDbV2 source, BackupModelDbV2 destination)
        {
            //data
            destination.Version = source.Version;
            destination.Name = source.Name;
            destination.UserNumber = source.UserNumber;
            destination.Guid = source.Guid;
            destination.CreatedDate = source.CreatedDate;
            destination.IsSynced = source.IsSynced;
            destination.LastSyncDate = source.LastSyncDate;
            destination.SerializedVersionedBackup = source.SerializedVersionedBackup;
        }
    }
}
