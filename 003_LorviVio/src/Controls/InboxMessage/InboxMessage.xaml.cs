/*
 * A content view that exposes a notification model and a show-device-info flag as bindable
 * properties. Both are registered through one generic helper, and the CLR properties read and
 * write those stored values.
 */
using System;
using BoilerplateGenerator;
using Microsoft.Maui.Controls;
using LorviVio.Models;

namespace LorviVio.Controls.InboxMessage;

public partial class InboxMessage : ContentView
{
  [BindableObjectProperty(typeof(NotificationModel))]
  public static readonly BindableProperty NotificationProperty = CreateBindableProperty("Notification", new NotificationModel
  {
    OperatorName = "", Title = "", Description = "", NotificationImage = "", Timestamp = DateTime.Now
  });

  [BindableObjectProperty(typeof(bool))]
  public static readonly BindableProperty ShowDeviceInfoProperty = CreateBindableProperty("ShowDeviceInfo", true);

  public InboxMessage()
  {
    InitializeComponent();
  }

  public NotificationModel Notification
  {
    get
    {
      return (NotificationModel)GetValue(NotificationProperty);
    }
    set
    {
      SetValue(NotificationProperty, value);
    }
  }

  public bool ShowDeviceInfo
  {
    get
    {
      return (bool)GetValue(ShowDeviceInfoProperty);
    }
    set
    {
      SetValue(ShowDeviceInfoProperty, value);
    }
  }

  public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay)
  {
    // T is inferred from the default value, so passing true registers a bool property; TwoWay lets
    // bound sources receive changes made on the view.
    return BindableProperty.Create(propertyName, typeof(T), typeof(InboxMessage), defaultValue, defaultBindingMode, null, propertyChanged, null, null, null);
  }
}
