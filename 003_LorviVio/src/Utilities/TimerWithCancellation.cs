namespace LorviVio.Utilities;

/// <summary>
/// A countdown that calls back once the interval has passed. Start restarts the countdown and Stop
/// cancels it. With autoStart the countdown starts again by itself after each callback (TransferService
/// checks the in-range list every 2 s this way); without it the callback comes once per Start, and callers
/// that tick (OtpService) call Start again from the callback.
/// </summary>
public class TimerWithCancellation
{
    private readonly Action _callback;
    private readonly bool _autoStart;
    private TimeSpan _interval;
    private CancellationTokenSource _cancellationTokenSource;

    public TimerWithCancellation(TimeSpan interval, Action callback, bool autoStart = false)
    {
        _interval = interval;
        _callback = callback;
        _autoStart = autoStart;
    }

    /// <summary>
    /// Takes effect from the next Start.
    /// </summary>
    public void SetTimerInterval(TimeSpan interval) => _interval = interval;

    public void Start()
    {
        var cancellationTokenSource = new CancellationTokenSource();
        Interlocked.Exchange(ref _cancellationTokenSource, cancellationTokenSource)?.Cancel();
        var interval = _interval;
        _ = Task.Run(async () =>
        {
            do
            {
                try
                {
                    await Task.Delay(interval, cancellationTokenSource.Token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
                _callback();
            } while (_autoStart && !cancellationTokenSource.IsCancellationRequested);
        });
    }

    public void Stop() => _cancellationTokenSource?.Cancel();
}
