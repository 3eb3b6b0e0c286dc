using LorviVio.DependencyServices;
using LorviVio.Enums;
using LorviVio.Extensions;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services.AddDevice;
using LorviVio.Services.NavigationService;
using LorviVio.Services.SmartDeviceService;

namespace LorviVio.Views.HomePage;

public partial class DevicesTab : ContentView
{
    /// <summary>
    /// Stores the currently connected SmartDevice for reconnection attempts.
    /// </summary>
    private SmartDevice currentSmartDevice;

    /// <summary>
    /// Indicates whether the LANControl command is currently running.
    /// </summary>
    private bool isLanControlProcessRunning;

    /// <summary>
    /// Initializes a new instance of the <see cref="DevicesTab"/> class.
    /// </summary>
    public DevicesTab()
	{
		InitializeComponent();
    }

    /// <summary>
    /// Device connection entrance point to retry logic
    /// </summary>
    /// <param name="isLanControlProcessRunning">true if the LANControl process is currently running; otherwise, false.</param>
    /// <param name="currentSmartDevice">The current SmartDevice instance to connect to.</param>
    public async Task ConnectToDevice(bool isLanControlProcessRunning, SmartDevice? currentSmartDevice)
    {
        // Keep these fields set before ReconnectToDevice runs, because they hold the device and
        // flag used for later reconnection attempts.
        this.isLanControlProcessRunning = isLanControlProcessRunning;
        // The null-forgiving operator only silences the warning, so a null argument is stored as
        // null and passed on to ReconnectToDevice.
        this.currentSmartDevice = currentSmartDevice!;
        IApplication.Log("[ConnectToDevice]", " DevicesTab Attempting to respond to DeviceConnected event", LogLevel.Verbos);
        // The stored field is passed here rather than the parameter, so the reconnect uses the
        // value just kept for retries.
        await ReconnectToDevice(isLanControlProcessRunning, this.currentSmartDevice);
    }
}
