/*
 * Copies activation data between the app model and its V2 database record, assigning the same 23
 * properties one by one in each direction with no conversion or defaulting. Each method builds and
 * returns a new object and only reads its argument. Any property not named in an initializer is
 * left at its type's default in the result, so a property added to either type has to be assigned
 * in both methods or it is lost on a save and reload.
 */
using LorviVio.Database.Models.V2;
using LorviVio.Models;

namespace LorviVio.Database.Mappers;

public static class ActivationModelMapper
{
    /// <summary>
    /// Nothing is validated here, so a null name or an out-of-range index is stored exactly as
    /// given.
    /// </summary>
    public static ActivationModelDbV2 ToDb(ActivationModel activationModel) => new()
    {
        Id = activationModel.Id,
        Favorite = activationModel.Favorite,
        IconUri = activationModel.IconUri,
        IsDemoOperator = activationModel.IsDemoOperator,
        Name = activationModel.Name,
        OperatorGuid = activationModel.OperatorGuid,
        TriggerId = activationModel.TriggerId,
        OperatorName = activationModel.OperatorName,
        FavoriteIndex = activationModel.FavoriteIndex,
        ProductType = activationModel.ProductType,
        IoNumber = activationModel.IoNumber,
        IoName = activationModel.IoName,
        IoDirection = activationModel.IoDirection,
        OnStateName = activationModel.OnStateName,
        OffStateName = activationModel.OffStateName,
        StateNameVisible = activationModel.StateNameVisible,
        ButtonImageId = activationModel.ButtonImageId,
        OnStateColor = activationModel.OnStateColor,
        OffStateColor = activationModel.OffStateColor,
        Type = activationModel.Type,
        DeviceId = activationModel.DeviceId,
        OnStateColorCustom = activationModel.OnStateColorCustom,
        OffStateColorCustom = activationModel.OffStateColorCustom,
    };

    /// <summary>
    /// Lists the properties in the same order as ToDb, which keeps the two lists easy to compare
    /// when a field is added.
    /// </summary>
    public static ActivationModel FromDb(ActivationModelDbV2 activationModelDb) => new()
    {
        Id = activationModelDb.Id,
        Favorite = activationModelDb.Favorite,
        IconUri = activationModelDb.IconUri,
        IsDemoOperator = activationModelDb.IsDemoOperator,
        Name = activationModelDb.Name,
        OperatorGuid = activationModelDb.OperatorGuid,
        TriggerId = activationModelDb.TriggerId,
        OperatorName = activationModelDb.OperatorName,
        FavoriteIndex = activationModelDb.FavoriteIndex,
        ProductType = activationModelDb.ProductType,
        IoNumber = activationModelDb.IoNumber,
        IoName = activationModelDb.IoName,
        IoDirection = activationModelDb.IoDirection,
        OnStateName = activationModelDb.OnStateName,
        OffStateName = activationModelDb.OffStateName,
        StateNameVisible = activationModelDb.StateNameVisible,
        ButtonImageId = activationModelDb.ButtonImageId,
        OnStateColor = activationModelDb.OnStateColor,
        OffStateColor = activationModelDb.OffStateColor,
        Type = activationModelDb.Type,
        DeviceId = activationModelDb.DeviceId,
        OnStateColorCustom = activationModelDb.OnStateColorCustom,
        OffStateColorCustom = activationModelDb.OffStateColorCustom,
    };
}
