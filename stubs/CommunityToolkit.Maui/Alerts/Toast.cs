// Stands in for CommunityToolkit.Maui's Toast (Toast.Make(...).Show()) and CommunityToolkit.Maui.Core's ToastDuration.
// A shown toast is raised through Toast.Shown and listed in Toast.Visible for its duration, so a host can put it on screen.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration
    {
        Short,
        Long
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public class Toast
    {
        static readonly List<Toast> visible = [];

        public static event EventHandler<Toast>? Shown;

        public static IReadOnlyList<Toast> Visible
        {
            get { lock (visible) return visible.ToArray(); }
        }

        public string Text { get; private init; } = string.Empty;

        public ToastDuration Duration { get; private init; }

        public double TextSize { get; private init; }

        public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new() { Text = message, Duration = duration, TextSize = textSize };

        public Task Show(CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            lock (visible) visible.Add(this);
            Shown?.Invoke(null, this);
            _ = Task.Delay(Duration == ToastDuration.Long ? 3500 : 2000).ContinueWith(_ =>
            {
                lock (visible) visible.Remove(this);
            });
            return Task.CompletedTask;
        }
    }
}
