/*
 * Stores one activation, which ties an operator (OperatorGuid, TriggerId, DeviceId) to an IO and
 * its on and off names and colors, along with its favorite placement.
 */
using System;
using LorviVio.Enums;
using SQLite;

namespace LorviVio.Database.Models.V1;

public class ActivationModelDb
{
    /// <summary>
    /// Update never touches Id, so a destination row keeps its primary key and can be saved back as
    /// the same row.
    /// </summary>
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }

    public string Name { get; set; }
    public bool IsDemoOperator { get; set; }

    public int TriggerId { get; set; }
    public Guid OperatorGuid { get; set; }
    public string IconUri { get; set; }
    public string OperatorName { get; set; }

    /// <summary>
    /// Favorite and FavoriteIndex are stored separately, and Update copies both unchanged.
    /// FavoriteIndex keeps whatever value it had even when Favorite is false.
    /// </summary>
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
    /// <summary>
    /// Colors are stored as plain ints, and the custom variants below are separate columns. Update
    /// copies all four without converting them.
    /// </summary>
    public int OnStateColor { get; set; }
    public int OffStateColor { get; set; }
    public GsmActionTypeEnum Type { get; set; }
    public int DeviceId { get; set; }

    public int OnStateColorCustom { get; set; }
    public int OffStateColorCustom { get; set; }

    /// <summary>
    /// Overwrites every property except Id on the existing destination object in place. Nothing is
    /// returned and no database call is made.
    /// </summary>
    public static void Update(ActivationModelDb source, ActivationModelDb destination)
    {
        destination.Name = source.Name;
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
        destination.OnStateColorCustom = source.OnStateColorCustom;
        destination.OffStateColorCustom = source.OffStateColorCustom;
    }
}
