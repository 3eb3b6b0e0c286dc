/*
 * Shows short or long toasts at font size 14, first publishing the message on an aggregator event
 * so subscribers get it even when no toast appears. A toast is shown only when an Application
 * exists, the app state service reports foreground, and in-app toasts have not been disabled.
 * Showing it is dispatched through the application's dispatcher. Exceptions in either method are
 * logged and not rethrown.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using LorviVio.Events.Toasts;
using LorviVio.Interfaces;
using Prism.Events;

namespace LorviVio.Services;

public class CustomToastService : ICustomToastService
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IAppStateService _appStateService;
    private readonly ILoggerService _loggerService;

    const ToastDuration ShortDuration = ToastDuration.Short;
    const ToastDuration LongDuration = ToastDuration.Long;
    const int FontSize = 14;

    /// <summary>
    /// Once set, it is never cleared in this class; the toast events are still published while it
    /// is set.
    /// </summary>
    private bool _isInAppToastMessagesDisabled;

    public CustomToastService(IEventAggregator eventAggregator, IAppStateService appStateService, ILoggerService loggerService)
    {
        _eventAggregator = eventAggregator;
        _appStateService = appStateService;
        _loggerService = loggerService;
    }

    public void Short(string message)
    {
        try
        {
            _eventAggregator.GetEvent<ShortToastEvent>().Publish(message);

            if(Application.Current is null)
            {
                return;
            }
            if(!_appStateService.IsInForeground() || _isInAppToastMessagesDisabled)
            {
                return;
            }
            // The toast is created on the application's dispatcher, whichever thread Short was
            // called from.
            Application.Current?.Dispatcher.Dispatch(() => Toast.Make(message, ShortDuration, FontSize).Show());
        }
        catch(Exception e)
        {
            _loggerService.LogException("CustomToastService.Short", e);
        }
    }

    public void Long(string message)
    {
        try
        {
            _eventAggregator.GetEvent<LongToastEvent>().Publish(message);

            if(Application.Current is null)
            {
                return;
            }
            if(!_appStateService.IsInForeground() || _isInAppToastMessagesDisabled)
            {
                return;
            }
            // Same path as Short, with only the duration and the published event type differing.
            Application.Current?.Dispatcher.Dispatch(() => Toast.Make(message, LongDuration, FontSize).Show());
        }
        catch(Exception e)
        {
            _loggerService.LogException("CustomToastService.Long", e);
        }
    }

    public void DisableInAppToastMessages()
    {
        _isInAppToastMessagesDisabled = true;
    }
}
