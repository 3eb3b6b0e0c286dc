using LorviVio.Enums;

namespace LorviVio.Models.Navigation;

/// <summary>
/// Opens the action selection page for one device (passed under the key
/// "ActionStatusSelectionPageNavigationModel"). The Hide flags leave those actions out of the list.
/// </summary>
internal class ActionStatusSelectionNavigationModel
{
    public Guid DeviceGuid { get; set; }
    public ActionStatusSelectionPageModeEnum PageMode { get; set; }
    /// <summary>
    /// The page the selection is passed on to in PassOnSelection mode.
    /// </summary>
    public string PassOnSelectionTargetUri { get; set; }
    public bool IsSingleSelect { get; set; }
    public List<ActivationModel> AlreadySelectedActions { get; set; }
    public bool HideAlreadySelectedActions { get; set; }
    public bool HideStatuses { get; set; }
    public bool HideInputs { get; set; }
}
