// Plain stand-in for Mono.Android's Android.Bluetooth.BluetoothManager and BluetoothAdapter (no Android):
// the phone's one Bluetooth adapter, on until something turns it off; turning it on or off is recorded.
using Android.Runtime;
using Java.Interop;

namespace Android.Bluetooth
{
    [Register ("android/bluetooth/BluetoothManager", DoNotGenerateAcw = true)]
    public sealed class BluetoothManager : Java.Lang.Object
    {
        static readonly BluetoothAdapter adapter = new ();

        public BluetoothAdapter? Adapter => adapter;
    }

    [Register ("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";

        public bool IsEnabled { get; private set; } = true;

        public bool Enable ()
        {
            JavaCalls.Record ("android/bluetooth/BluetoothAdapter", "enable.()Z", this);
            return IsEnabled = true;
        }

        public bool Disable ()
        {
            JavaCalls.Record ("android/bluetooth/BluetoothAdapter", "disable.()Z", this);
            IsEnabled = false;
            return true;
        }
    }
}
