/*
 * Wraps the device's Bluetooth adapter. The constructor looks up the system Bluetooth manager once
 * and keeps its adapter, which IsBluetoothEnabled then reads. SwitchOnBluetooth first checks the
 * runtime permissions for the running Android version. If they are granted, it asks the system to
 * show its own enable prompt, so the user makes the final change rather than the code.
 */
using Android.App;
using Application = Android.App.Application;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using Prism.Ioc;
using LorviVio.Interfaces;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Services.BluetoothConnectionService;
public class BluetoothConnectionService : IBluetoothConnectionService

{
   public BluetoothManager? Manager { get; set; }
   public BluetoothAdapter? Adapter { get; set; }

   public BluetoothConnectionService()
   {
      // The cast yields null when the service is unavailable; Adapter then stays null and
      // IsBluetoothEnabled reports false.
      Manager = (BluetoothManager?)Application.Context.GetSystemService(Context.BluetoothService);

      if (Manager != null)
      {
         Adapter = Manager.Adapter;
      }
   }

   public void Initialize()
   {
   }


   public async Task<bool> IsBluetoothEnabled()
   {
      return Adapter?.IsEnabled ?? false;
   }

   public void SwitchOnBluetooth()
   {
      var bluetoothConnectPermission = ContextCompat.CheckSelfPermission(Application.Context, Android.Manifest.Permission.BluetoothConnect);
      var bluetoothPermission = ContextCompat.CheckSelfPermission(Application.Context, Android.Manifest.Permission.Bluetooth);
      var bluetoothScanPermission = ContextCompat.CheckSelfPermission(Application.Context, Android.Manifest.Permission.BluetoothScan);

      // The permissions required by the running Android version must be granted; any denial shows a toast instead of the enable
      // prompt.
      if (Build.VERSION.SdkInt >= BuildVersionCodes.S
         ? (bluetoothConnectPermission == Android.Content.PM.Permission.Denied || bluetoothScanPermission == Android.Content.PM.Permission.Denied)
         : bluetoothPermission == Android.Content.PM.Permission.Denied)
      {
         ContainerLocator.Container.Resolve<ICustomToastService>()?.Long(LanguageResource.AcceptPermissions);

         return;
      }

      var enableBtIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
      // The prompt is started from the application context rather than an activity, which Android
      // only allows with NewTask set.
      enableBtIntent.SetFlags(ActivityFlags.NewTask);

      Application.Context.StartActivity(enableBtIntent);
   }

   public bool IsBluetoothPermissionsGiven()
   {
      return true;
   }

   public void OpenBluetoothSettings()
   {
   }
}
