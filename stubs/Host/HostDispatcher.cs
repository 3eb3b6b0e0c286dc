// The phone's UI thread: one thread running queued work in order, with a SynchronizationContext so that awaits
// on it come back to it, as Android's main looper does. It is MAUI's dispatcher (DispatcherProvider) and
// MainThread's, and tells the host when the app has gone quiet.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Host;

public sealed class HostDispatcher : IDispatcher, IDispatcherProvider, IDisposable
{
    readonly BlockingCollection<Action> _queue = new();
    readonly Thread _thread;
    int _pending;
    long _lastDone = Environment.TickCount64;

    public HostDispatcher()
    {
        _thread = new Thread(Loop) { Name = "phone main thread", IsBackground = true };
        _thread.Start();
    }

    /// <summary>An exception the app left unhandled on the UI thread.</summary>
    public event Action<Exception> Crashed;

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action)
    {
        Interlocked.Increment(ref _pending);
        _queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        _ = Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    IDispatcher IDispatcherProvider.GetForCurrentThread() => IsDispatchRequired ? null : this;

    /// <summary>Runs <paramref name="func"/> on the UI thread and waits for it (and for the task it returns).</summary>
    public T Invoke<T>(Func<T> func) => IsDispatchRequired ? this.DispatchAsync(func).GetAwaiter().GetResult() : func();

    public void Invoke(Action action) => Invoke(() => { action(); return 0; });

    /// <summary>Work off the UI thread that the app waits for (a request to its server): counted as pending work until it ends.</summary>
    public async Task<T> Track<T>(Task<T> work)
    {
        Interlocked.Increment(ref _pending);
        try { return await work.ConfigureAwait(false); }
        finally
        {
            Interlocked.Exchange(ref _lastDone, Environment.TickCount64);
            Interlocked.Decrement(ref _pending);
        }
    }

    /// <summary>Waits until no work has run on the UI thread for <paramref name="quiet"/>, at most <paramref name="max"/>.</summary>
    public void WaitIdle(TimeSpan quiet, TimeSpan max)
    {
        var end = Environment.TickCount64 + (long)max.TotalMilliseconds;
        while (Environment.TickCount64 < end &&
               (Volatile.Read(ref _pending) > 0 || Environment.TickCount64 - Interlocked.Read(ref _lastDone) < quiet.TotalMilliseconds))
            Thread.Sleep(10);
    }

    void Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new Context(this));
        foreach (var action in _queue.GetConsumingEnumerable())
        {
            try { action(); }
            catch (Exception e) { Crashed?.Invoke(e); }
            Interlocked.Exchange(ref _lastDone, Environment.TickCount64);
            Interlocked.Decrement(ref _pending);
        }
    }

    public void Dispose() => _queue.CompleteAdding();

    sealed class Context(HostDispatcher dispatcher) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => dispatcher.Dispatch(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => dispatcher.Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class Timer(HostDispatcher dispatcher) : IDispatcherTimer
    {
        System.Threading.Timer _timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            _timer = new System.Threading.Timer(_ => dispatcher.Dispatch(() =>
            {
                if (!IsRunning) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
