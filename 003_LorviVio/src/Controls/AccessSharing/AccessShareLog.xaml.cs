#if ANDROID || IOS
using CommunityToolkit.Maui.Behaviors;
using LorviVio.Models.AccessSharing;

namespace LorviVio.Controls.AccessSharing;

public partial class AccessShareLog : ContentView
{
	public AccessShareLog()
	{
		InitializeComponent();
	}
	
	public static readonly BindableProperty AccessLogProperty =
		CreateBindableProperty(
			nameof(AccessLog), new AccessLogModel(), defaultBindingMode: BindingMode.TwoWay);

	public AccessLogModel AccessLog
	{
		get => (AccessLogModel)GetValue(AccessLogProperty);
		set => SetValue(AccessLogProperty, value);
	}

	public static BindableProperty CreateBindableProperty<T>(
		string propertyName,
		T defaultValue,
		BindableProperty.BindingPropertyChangedDelegate propertyChanged = null,
		BindingMode defaultBindingMode = BindingMode.TwoWay)
	{
		return BindableProperty.Create(propertyName, typeof(T), typeof(AccessShareLog), defaultValue, defaultBindingMode, null, propertyChanged);
	}
}

#endif
