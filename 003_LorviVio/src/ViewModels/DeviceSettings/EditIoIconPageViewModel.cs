/*
 * Offers every IO icon as a list and sends the tapped choice back to the opener. The list is built
 * once in the constructor from the GsmImageEnum values, skipping None, each paired with the image
 * URL GsmActionImageMapper gives it. The title is the incoming activation's name, and a tap
 * returns that icon's ImageId.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BoilerplateGenerator;
using LorviVio.Constants;
using LorviVio.Enums;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.DeviceSettings;

/// <summary>
/// Lists the icons an Ultra IO can have and goes back with the tapped one under
/// EditIoPageNavigationModel; the page comes with the IO's activation.
/// </summary>
internal partial class EditIoIconPageViewModel : BindableBase, IInitialize
{
    #region Services

    private readonly INavigationService _navigationService;

    #endregion

    #region Properties

    [PrismProperty] private string _title;

    [PrismProperty] private string _subTitle;

    [PrismProperty] private bool _isInitializing;

    [PrismProperty] private ObservableCollection<IoIconModel> _icons;

    #endregion

    public EditIoIconPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;

        _isInitializing = true;
        _subTitle = LanguageResource.SelectIoIcon;
        // Enum.GetValues yields the values sorted by value, so the list follows that order.
        _icons = new ObservableCollection<IoIconModel>(Enum.GetValues<GsmImageEnum>()
            .Where(imageId => imageId != GsmImageEnum.None)
            .Select(imageId => new IoIconModel { ImageId = imageId, IconUrl = GsmActionImageMapper.Map(imageId) }));
    }

    public void Initialize(INavigationParameters parameters)
    {
        // A missing activation gives a null title rather than an error.
        Title = parameters.GetValue<ActivationModel>(NavigationConstants.EditIoPageNavigationModel)?.Name;
        IsInitializing = false;
    }

    [PrismTapLockCommand]
    private async Task EditIoIconCommandHandler(ItemTappedEventArgs tappedItem)
    {
        // Taps on anything but an IoIconModel are ignored.
        if (tappedItem.DataItem is not IoIconModel icon)
        {
            return;
        }

        var parameters = new NavigationParameters
        {
            { NavigationConstants.EditIoPageNavigationModel, icon.ImageId }
        };

        await _navigationService.GoBackAsync(parameters);
    }
}
