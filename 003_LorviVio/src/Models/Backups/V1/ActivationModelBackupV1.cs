/*
 * Flat backup shape for one action. It records the trigger, the owning device by guid and number,
 * and the favourite placement. It also holds the I/O settings and the on and off state names and
 * colours.
 */
using LorviVio.Enums;

namespace LorviVio.Models.Backups.V1;

public class ActivationModelBackupV1
{
    public string Name { get; set; }
    public bool IsDemoOperator { get; set; }
    public int TriggerId { get; set; }
    public Guid OperatorGuid { get; set; }
    public string IconUri { get; set; }
    public string OperatorName { get; set; }
    public bool Favorite { get; set; }
    public int FavoriteIndex { get; set; }
    public ProductsEnum ProductType { get; set; }
    public int IoNumber { get; set; }
    public string IoName { get; set; }
    /// <summary>
    /// IoDirection is kept as a raw int, while ProductType and Type use enums.
    /// </summary>
    public int IoDirection { get; set; }
    public string OnStateName { get; set; }
    public string OffStateName { get; set; }
    public bool StateNameVisible { get; set; }
    public int ButtonImageId { get; set; }
    /// <summary>
    /// Colours are plain ints, with separate standard and custom values for each state.
    /// </summary>
    public int OnStateColor { get; set; }
    public int OffStateColor { get; set; }
    public GsmActionTypeEnum Type { get; set; }
    public int DeviceId { get; set; }
    public int OnStateColorCustom { get; set; }
    public int OffStateColorCustom { get; set; }
}
