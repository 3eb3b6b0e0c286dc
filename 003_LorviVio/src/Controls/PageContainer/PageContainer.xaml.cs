/*
 * Gives a XAML container control a bindable IsInitializing flag, false by default and two-way
 * bound, registered through a generic helper.
 */
using BoilerplateGenerator;

namespace LorviVio.Controls.PageContainer;

public partial class PageContainer
{
    #region Properties

    public static readonly BindableProperty IsInitializingProperty = CreateBindableProperty(nameof(IsInitializing), false);

    public bool IsInitializing
    {
        get => (bool)GetValue(IsInitializingProperty);
        set => SetValue(IsInitializingProperty, value);
    }

    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay)
    {
        // The owner is fixed to PageContainer and T becomes the property type, so a default of
        // false yields a bool property.
        return BindableProperty.Create(propertyName, typeof(T), typeof(PageContainer), defaultValue, defaultBindingMode, propertyChanged: propertyChanged);
    }

    #endregion

    #region Constructor

	public PageContainer()
	{
        InitializeComponent();
	}

    #endregion
}
