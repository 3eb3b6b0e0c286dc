/*
 * Shows nine colour swatches for one state of an IO and returns the tapped colour to the page that
 * opened it. The state's name arrives as a string under EditIoColorPageNavigationModel and becomes
 * the title. The chosen GsmStateColorsEnum goes back under that same key. The page does not know
 * whether the on or off state is being edited, so the caller must remember which one it asked for.
 */
using System.Threading.Tasks;
using BoilerplateGenerator;
using LorviVio.Constants;
using LorviVio.Enums;
using LorviVio.Mappers;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.DeviceSettings;

/// <summary>
/// Picks the colour of one state of an Ultra IO and goes back with it under
/// EditIoColorPageNavigationModel; the page comes with the state's name as its title.
/// </summary>
internal partial class EditIoColorPageViewModel : BindableBase, IInitialize
{
    #region Services

    private readonly INavigationService _navigationService;

    #endregion

    #region Properties

    [PrismProperty] private string _title;

    [PrismProperty] private bool _isInitializing;

    [PrismProperty] private Color _colorOption1;

    [PrismProperty] private Color _colorOption2;

    [PrismProperty] private Color _colorOption3;

    [PrismProperty] private Color _colorOption4;

    [PrismProperty] private Color _colorOption5;

    [PrismProperty] private Color _colorOption6;

    [PrismProperty] private Color _colorOption7;

    [PrismProperty] private Color _colorOption8;

    [PrismProperty] private Color _colorOption9;

    #endregion

    /// <summary>
    /// The options follow the order of the circles, whose command parameters name the colours.
    /// </summary>
    public EditIoColorPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;

        _isInitializing = true;
        // Options one to nine are Green, Red, Blue, Gray, Orange, MossGreen, Pink, YellowGreen and
        // Peach, in that order.
        _colorOption1 = GsmStateColorToColorMapper.Map(GsmStateColorsEnum.Green);
        _colorOption2 = GsmStateColorToColorMapper.Map(GsmStateColorsEnum.Red);
        _colorOption3 = GsmStateColorToColorMapper.Map(GsmStateColorsEnum.Blue);
        _colorOption4 = GsmStateColorToColorMapper.Map(GsmStateColorsEnum.Gray);
        _colorOption5 = GsmStateColorToColorMapper.Map(GsmStateColorsEnum.Orange);
        _colorOption6 = GsmStateColorToColorMapper.Map(GsmStateColorsEnum.MossGreen);
        _colorOption7 = GsmStateColorToColorMapper.Map(GsmStateColorsEnum.Pink);
        _colorOption8 = GsmStateColorToColorMapper.Map(GsmStateColorsEnum.YellowGreen);
        _colorOption9 = GsmStateColorToColorMapper.Map(GsmStateColorsEnum.Peach);
    }

    public void Initialize(INavigationParameters parameters)
    {
        // There is no key check, so without the parameter the title is left null.
        Title = parameters.GetValue<string>(NavigationConstants.EditIoColorPageNavigationModel);
        IsInitializing = false;
    }

    [PrismTapLockCommand]
    private async Task ColorSelectedCommandHandler(object colorObject)
    {
        // A parameter that is not a GsmStateColorsEnum is ignored and the page stays open.
        if (colorObject is not GsmStateColorsEnum color)
        {
            return;
        }

        var parameters = new NavigationParameters
        {
            { NavigationConstants.EditIoColorPageNavigationModel, color }
        };

        // Going back rather than navigating forward lets the opener's OnNavigatedTo receive the
        // colour.
        await _navigationService.GoBackAsync(parameters);
    }
}
