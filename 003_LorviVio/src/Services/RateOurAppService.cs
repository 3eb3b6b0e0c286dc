/*
 * Counts successful user actions in preferences and, on the fifth, asks for a store review on
 * Android only.
 */
using LorviVio.Interfaces;
using Plugin.StoreReview;

namespace LorviVio.Services;

public class RateOurAppService : IRateOurAppService
{
    private readonly ILoggerService _loggerService;
    
    const string _successfulActionCountKey = "successfulActionCountKey";
    const int _rateOurAppActionCountKey = 5;
    
    public RateOurAppService(IAlertService alertService, ILoggerService loggerService, Plugin.Maui.AppRating.IAppRating appRating)
    {
        _loggerService = loggerService;
    }
    
    public async Task SuccessfulAction()
    {
        try
        {
            int successfulActionCount = Microsoft.Maui.Storage.Preferences.Get(_successfulActionCountKey, 0);
                
            successfulActionCount++;
            
            // Once the count reaches five it is saved and never rises further, because later
            // counts of six are not stored; the review request therefore happens at most once.
            if (successfulActionCount == _rateOurAppActionCountKey)
            {
                Microsoft.Maui.Storage.Preferences.Set(_successfulActionCountKey, successfulActionCount);

                if (DeviceInfo.Current.Platform == DevicePlatform.Android)
                {
                    await CrossStoreReview.Current.RequestReview(false);
                }

                return;
            }

            if (successfulActionCount <= _rateOurAppActionCountKey)
            {
                Microsoft.Maui.Storage.Preferences.Set(_successfulActionCountKey, successfulActionCount);
            }
        }
        catch (Exception e)
        {
            // Failures from preferences or the review plugin are logged, not rethrown.
            _loggerService.LogException(e.Message, e);
        }
    }
}
