/*
 * Stores one activation shown to the user, pairing a device trigger and IO with display data such
 * as names, image and state colours. Update copies every column except Id from source onto an
 * existing destination. The destination keeps its primary key, so a later SQLite update of it
 * writes back to the same row.
 */
using LorviVio.Enums;
using SQLite;


namespace LorviVio.Database.Models.V2
{
    public class ActivationModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Name { get; set; }

        public bool IsDemoOperator { get; set; }

        public int TriggerId { get; set; }
        /// <summary>
        /// OperatorGuid is indexed for lookups of the activations that belong to one operator.
        /// </summary>
        [Indexed]
        public Guid OperatorGuid { get; set; }

        public string IconUri { get; set; }

        public string OperatorName { get; set; }

        /// <summary>
        /// Favorite is indexed so filtering on it avoids a full scan; FavoriteIndex beside it is
        /// stored but not indexed.
        /// </summary>
        [Indexed]
        public bool Favorite { get; set; }

        public int FavoriteIndex { get; set; }

        public ProductsEnum ProductType { get; set; }

        public int IoNumber { get; set; }

        public string IoName { get; set; }

        public int IoDirection { get; set; }

        public string OnStateName { get; set; }

        public string OffStateName { get; set; }

        public bool StateNameVisible { get; set; }

        public int ButtonImageId { get; set; }

        public int OnStateColor { get; set; }

        public int OffStateColor { get; set; }

        /// <summary>
        /// Type holds the action kind as the GsmActionTypeEnum value.
        /// </summary>
        public GsmActionTypeEnum Type { get; set; }

        public int OnStateColorCustom { get; set; }

        public int OffStateColorCustom { get; set; }
        /// <summary>
        /// DeviceId is indexed, like the DeviceId column of OperatorModelDbV2.
        /// </summary>
        [Indexed]
        public int DeviceId { get; set; }

        //constructor
        public ActivationModelDbV2()
        {
        }

        //update
        public static void Update(ActivationModelDbV2 source, ActivationModelDbV2 destination)
        {
            //data
            destination.Name = source.Name;
            // Assignments run field by field with no checks, so every source value, defaults
            // included, overwrites the destination.
            destination.IsDemoOperator = source.IsDemoOperator;
            destination.TriggerId = source.TriggerId;
            destination.OperatorGuid = source.OperatorGuid;
            destination.IconUri = source.IconUri;
            destination.OperatorName = source.OperatorName;
            destination.Favorite = source.Favorite;
            destination.FavoriteIndex = source.FavoriteIndex;
            destination.ProductType = source.ProductType;
            destination.IoNumber = source.IoNumber;
            destination.IoName = source.IoName;
            destination.IoDirection = source.IoDirection;
            destination.OnStateName = source.OnStateName;
            destination.OffStateName = source.OffStateName;
            destination.StateNameVisible = source.StateNameVisible;
            destination.ButtonImageId = source.ButtonImageId;
            destination.OnStateColor = source.OnStateColor;
            destination.OffStateColor = source.OffStateColor;
            destination.Type = source.Type;
            destination.DeviceId = source.DeviceId;
            // The custom colour fields are copied after the standard colours; order does not
            // matter, since each line sets an independent property.
            destination.OnStateColorCustom = source.OnStateColorCustom;
            destination.OffStateColorCustom = source.OffStateColorCustom;
        }
    }
}
