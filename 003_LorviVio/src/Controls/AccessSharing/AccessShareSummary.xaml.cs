/*
 * Content view that exposes a shared-access model and expired and docked flags as bindable
 * properties, each registered on this view through one helper with two-way binding by default;
 * none of them runs a change callback here.
 */
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using LorviVio.Enums.AccessSharing;
using LorviVio.Models.AccessSharing;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Controls.AccessSharing;

public partial class AccessShareSummary : ContentView
{
    public AccessShareSummary()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Registered with the default value of SharedAccessModel, so SharedAccess returns that default
    /// until a value or binding sets it.
    /// </summary>
    [BindableObjectProperty(typeof(SharedAccessModel))]
    public static readonly BindableProperty SharedAccessProperty = CreateBindableProperty<SharedAccessModel>(nameof(SharedAccess), default);

    public SharedAccessModel SharedAccess
    {
        get => (SharedAccessModel)GetValue(SharedAccessProperty);
        set => SetValue(SharedAccessProperty, value);
    }

    /// <summary>
    /// IsExpired and IsDocked both start as false.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsExpiredProperty = CreateBindableProperty(nameof(IsExpired), default(bool));

    public bool IsExpired
    {
        get => (bool)GetValue(IsExpiredProperty);
        set => SetValue(IsExpiredProperty, value);
    }

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsDockedProperty = CreateBindableProperty(nameof(IsDocked), default(bool));

    public bool IsDocked
    {
        get => (bool)GetValue(IsDockedProperty);
        set => SetValue(IsDockedProperty, value);
    }

    /// <summary>
    /// Passes null for value validation, so any value of type T is accepted; propertyChanged stays
    /// null unless a caller supplies one, and none of the callers above do.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay) =>
        BindableProperty.Create(propertyName, typeof(T), typeof(AccessShareSummary), defaultValue, defaultBindingMode, null, propertyChanged);
}
