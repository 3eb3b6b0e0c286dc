/*
 * Holds the details of one access share as bindable properties, so a parent page can bind its own
 * data to this reusable view. InitializeComponent builds the view's markup-defined content when it
 * is constructed. Every property is registered TwoWay by default, so a change made through the
 * view is written back to the bound source. Each public property only wraps GetValue and SetValue
 * on its registered field.
 */
using System.Collections.ObjectModel;
using LorviVio.Enums.AccessSharing;
using LorviVio.Models.AccessSharing;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Views.AccessSharing.Components;

public partial class AccessShareDetailView : ContentView
{
    /// <summary>
    /// An unbound view reports TriggerCount as its access type.
    /// </summary>
    public static readonly BindableProperty AccessTypeProperty =
        BindableProperty.Create(nameof(AccessType), typeof(AccessTypeEnum), typeof(AccessShareDetailView),
            AccessTypeEnum.TriggerCount, BindingMode.TwoWay);

    public static readonly BindableProperty ShareDeviceTypeProperty =
        BindableProperty.Create(nameof(ShareDeviceType), typeof(ShareDeviceTypeEnum), typeof(AccessShareDetailView),
            ShareDeviceTypeEnum.Smart, BindingMode.TwoWay);

    /// <summary>
    /// The two trigger counts are stored independently, both starting at 0. Anything that keeps the
    /// current count within the maximum is the job of whoever sets them.
    /// </summary>
    public static readonly BindableProperty CurrentTriggerCountProperty =
        BindableProperty.Create(nameof(CurrentTriggerCount), typeof(int), typeof(AccessShareDetailView),
            0, BindingMode.TwoWay);

    public static readonly BindableProperty MaximumTriggerCountProperty =
        BindableProperty.Create(nameof(MaximumTriggerCount), typeof(int), typeof(AccessShareDetailView),
            0, BindingMode.TwoWay);

    /// <summary>
    /// The start and end times are stored exactly as given. No time-zone conversion happens in this
    /// class.
    /// </summary>
    public static readonly BindableProperty StartTimeUtcProperty =
        BindableProperty.Create(nameof(StartTimeUtc), typeof(DateTime), typeof(AccessShareDetailView),
            null, BindingMode.TwoWay);

    public static readonly BindableProperty EndTimeUtcProperty =
        BindableProperty.Create(nameof(EndTimeUtc), typeof(DateTime), typeof(AccessShareDetailView),
            null, BindingMode.TwoWay);

    /// <summary>
    /// Replacing this property raises a property change. Adding or removing items in the existing
    /// collection is reported only through the ObservableCollection's own change events.
    /// </summary>
    public static readonly BindableProperty TimeWindowObservableCollectionsProperty =
        BindableProperty.Create(nameof(TimeWindowObservableCollections),
            typeof(ObservableCollection<TimeWindowCollection>), typeof(AccessShareDetailView),
            new ObservableCollection<TimeWindowCollection>(), BindingMode.TwoWay);

    /// <summary>
    /// The trigger count is shown unless a binding sets this to false.
    /// </summary>
    public static readonly BindableProperty ShowTriggerCountProperty =
        BindableProperty.Create(nameof(ShowTriggerCount), typeof(bool), typeof(AccessShareDetailView),
            true, BindingMode.TwoWay);

    public AccessShareDetailView()
    {
        InitializeComponent();
    }

    public LorviVio.Enums.AccessSharing.AccessTypeEnum AccessType
    {
        // GetValue returns object, so each getter unboxes or casts to the type the property was
        // registered with.
        get => (LorviVio.Enums.AccessSharing.AccessTypeEnum)GetValue(AccessTypeProperty);
        set => SetValue(AccessTypeProperty, value);
    }

    public LorviVio.Enums.AccessSharing.ShareDeviceTypeEnum ShareDeviceType
    {
        get => (LorviVio.Enums.AccessSharing.ShareDeviceTypeEnum)GetValue(ShareDeviceTypeProperty);
        set => SetValue(ShareDeviceTypeProperty, value);
    }

    public int CurrentTriggerCount
    {
        get => (int)GetValue(CurrentTriggerCountProperty);
        set => SetValue(CurrentTriggerCountProperty, value);
    }

    public int MaximumTriggerCount
    {
        get => (int)GetValue(MaximumTriggerCountProperty);
        set => SetValue(MaximumTriggerCountProperty, value);
    }

    public DateTime StartTimeUtc
    {
        get => (DateTime)GetValue(StartTimeUtcProperty);
        set => SetValue(StartTimeUtcProperty, value);
    }

    public DateTime EndTimeUtc
    {
        get => (DateTime)GetValue(EndTimeUtcProperty);
        set => SetValue(EndTimeUtcProperty, value);
    }

    public ObservableCollection<TimeWindowCollection> TimeWindowObservableCollections
    {
        // Setting this swaps in a new collection instance rather than copying items into the
        // current one.
        get => (ObservableCollection<TimeWindowCollection>)GetValue(TimeWindowObservableCollectionsProperty);
        set => SetValue(TimeWindowObservableCollectionsProperty, value);
    }

    public bool ShowTriggerCount
    {
        get => (bool)GetValue(ShowTriggerCountProperty);
        set => SetValue(ShowTriggerCountProperty, value);
    }
}
