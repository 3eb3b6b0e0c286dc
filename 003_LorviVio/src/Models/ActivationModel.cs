using BoilerplateGenerator;
using LorviVio.Enums;
using Prism.Mvvm;

namespace LorviVio.Models;

/// <summary>
/// One action or status of a device. The stored fields are those of ActivationModelDbV2
/// (ActivationModelMapper copies them); State, the IO state and the mapped icon live only while
/// the app runs, and the frames redraw when they change.
/// </summary>
public partial class ActivationModel : BindableBase
{
    public int Id { get; set; }
    [PrismProperty] private string _name;
    public bool IsDemoOperator { get; set; }
    public int TriggerId { get; set; }
    public Guid OperatorGuid { get; set; }
    public string OperatorName { get; set; }
    public bool Favorite { get; set; }
    public int FavoriteIndex { get; set; }
    public ProductsEnum ProductType { get; set; }
    public int IoNumber { get; set; }
    public string IoName { get; set; }
    public int IoDirection { get; set; }
    [PrismProperty] private string _onStateName;
    [PrismProperty] private string _offStateName;
    public bool StateNameVisible { get; set; }
    public int ButtonImageId { get; set; }
    public int OnStateColor { get; set; }
    public int OffStateColor { get; set; }
    public GsmActionTypeEnum Type { get; set; }
    public int OnStateColorCustom { get; set; }
    public int OffStateColorCustom { get; set; }
    public int DeviceId { get; set; }
    /// <summary>
    /// 1-based position in an action list; the list hides the separator above row 1.
    /// </summary>
    public int Index { get; set; }

    [PrismProperty] private ActionFrameState _state;
    [PrismProperty] private string _ioStateDescription;
    [PrismProperty] private Color _ioStateColor;
    [PrismProperty] private Color _statusLabelColor;
    public bool OfflineModeActivated { get; set; }
    /// <summary>
    /// Not empty while the device is busy, so a new action is queued.
    /// </summary>
    public string OperatorConnectionStateDescription { get; set; }

    private string _iconUri;
    /// <summary>
    /// Setting the icon also sets MappedIconUri from it.
    /// </summary>
    public string IconUri
    {
        get => _iconUri;
        set { if (SetProperty(ref _iconUri, value)) MappedIconUri = MapIconUri(); }
    }

    private bool _highContrastModeActivated;
    public bool HighContrastModeActivated
    {
        get => _highContrastModeActivated;
        set { if (SetProperty(ref _highContrastModeActivated, value)) MappedIconUri = MapIconUri(); }
    }

    /// <summary>
    /// The icon file shown on the action frame; it can also be set directly.
    /// </summary>
    [PrismProperty] private string _mappedIconUri;

    /// <summary>
    /// The icon in the colours of the on and off states (UltraCustomizeActionPage).
    /// </summary>
    public string MappedOnIconUri => $"{(GsmStateColorsEnum)OnStateColor}_{IconUri}".ToLower();
    public string MappedOffIconUri => $"{(GsmStateColorsEnum)OffStateColor}_{IconUri}".ToLower();

    /// <summary>
    /// GSM icons get a "gray" prefix ("gsm_light.png" becomes "gray_gsm_light.png"); other icons
    /// keep their colour prefix. High contrast adds "_highcont" after the colour, e.g.
    /// "blue_open.png" becomes "blue_highcont_open.png".
    /// </summary>
    private string MapIconUri()
    {
        if (string.IsNullOrEmpty(IconUri)) return IconUri;
        var highContrast = HighContrastModeActivated ? "_highcont" : "";
        if (IconUri.Contains("gsm")) return $"gray{highContrast}_{IconUri}".ToLower();
        var colourEnd = IconUri.IndexOf('_');
        return colourEnd < 0 ? IconUri.ToLower() : (IconUri[..colourEnd] + highContrast + IconUri[colourEnd..]).ToLower();
    }
}
