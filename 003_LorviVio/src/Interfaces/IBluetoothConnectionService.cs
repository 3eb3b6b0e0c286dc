/*
 * Checks Bluetooth state and permissions and opens settings. Only the enabled check is async.
 */
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

public interface IBluetoothConnectionService
{
    Task<bool> IsBluetoothEnabled();
    void SwitchOnBluetooth();
    bool IsBluetoothPermissionsGiven();
    void OpenBluetoothSettings();
}
