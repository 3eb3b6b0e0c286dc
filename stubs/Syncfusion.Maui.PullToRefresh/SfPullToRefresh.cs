// Stands in for Syncfusion.Maui.PullToRefresh.SfPullToRefresh: shows PullableContent under a progress
// indicator that runs while IsRefreshing. A host's pull calls Pull, which, unless a refresh is running, runs
// RefreshCommand; the app sets its own refreshing flag and sets it back when it is done (IsRefreshing binds two-way,
// so the app's flag reaches the control; a pull sets none first, which the app's "already refreshing" check would refuse).
using System.Windows.Input;
using Syncfusion.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.PullToRefresh")]

namespace Syncfusion.Maui.PullToRefresh;

public enum PullToRefreshTransitionType { SlideOnTop, Push }

public class SfPullToRefresh : ContentView
{
    public static readonly BindableProperty IsRefreshingProperty = Create(nameof(IsRefreshing), typeof(bool), false, BindingMode.TwoWay);
    public static readonly BindableProperty RefreshCommandProperty = Create(nameof(RefreshCommand), typeof(ICommand));
    public static readonly BindableProperty ProgressColorProperty = Create(nameof(ProgressColor), typeof(Color));
    /// <summary>
    /// TransitionMode, PullingThreshold and the three RefreshView values are only stored in this
    /// stub: nothing reads them and Pull takes no distance, while the Syncfusion control uses them
    /// to move the content and to place, size and trigger its refresh view.
    /// </summary>
    public static readonly BindableProperty TransitionModeProperty = Create(nameof(TransitionMode), typeof(PullToRefreshTransitionType), PullToRefreshTransitionType.SlideOnTop);
    public static readonly BindableProperty PullableContentProperty = Create(nameof(PullableContent), typeof(View));
    public static readonly BindableProperty PullingThresholdProperty = Create(nameof(PullingThreshold), typeof(double), 200d);
    public static readonly BindableProperty RefreshViewHeightProperty = Create(nameof(RefreshViewHeight), typeof(double), 48d);
    public static readonly BindableProperty RefreshViewWidthProperty = Create(nameof(RefreshViewWidth), typeof(double), 48d);
    public static readonly BindableProperty RefreshViewThresholdProperty = Create(nameof(RefreshViewThreshold), typeof(double), 0d);

    static BindableProperty Create(string name, Type type, object? defaultValue = null, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, type, typeof(SfPullToRefresh), defaultValue, mode,
            propertyChanged: name == nameof(PullableContent) ? (b, o, n) => ((SfPullToRefresh)b).OnPullableContentChanged((View?)o, (View?)n) : null);

    readonly VerticalStackLayout _layout = [];

    public SfPullToRefresh()
    {
        LicenseNotice.Validate();
        var indicator = new ActivityIndicator();
        indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(IsRefreshing), source: this));
        indicator.SetBinding(IsVisibleProperty, new Binding(nameof(IsRefreshing), source: this));
        indicator.SetBinding(ActivityIndicator.ColorProperty, new Binding(nameof(ProgressColor), source: this));
        _layout.Add(indicator);
        Content = _layout;
    }

    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
    public ICommand? RefreshCommand { get => (ICommand?)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
    public Color? ProgressColor { get => (Color?)GetValue(ProgressColorProperty); set => SetValue(ProgressColorProperty, value); }
    public PullToRefreshTransitionType TransitionMode { get => (PullToRefreshTransitionType)GetValue(TransitionModeProperty); set => SetValue(TransitionModeProperty, value); }
    public View? PullableContent { get => (View?)GetValue(PullableContentProperty); set => SetValue(PullableContentProperty, value); }
    public double PullingThreshold { get => (double)GetValue(PullingThresholdProperty); set => SetValue(PullingThresholdProperty, value); }
    public double RefreshViewHeight { get => (double)GetValue(RefreshViewHeightProperty); set => SetValue(RefreshViewHeightProperty, value); }
    public double RefreshViewWidth { get => (double)GetValue(RefreshViewWidthProperty); set => SetValue(RefreshViewWidthProperty, value); }
    public double RefreshViewThreshold { get => (double)GetValue(RefreshViewThresholdProperty); set => SetValue(RefreshViewThresholdProperty, value); }

    /// <summary>The user pulled the content down past the threshold.</summary>
    public void Pull()
    {
        if (IsRefreshing || RefreshCommand?.CanExecute(null) != true)
            return;
        RefreshCommand.Execute(null);
    }

    void OnPullableContentChanged(View? oldContent, View? newContent)
    {
        if (oldContent != null) _layout.Remove(oldContent);
        if (newContent != null) _layout.Add(newContent);
    }
}
