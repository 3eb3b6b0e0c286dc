/*
 * Rates the current connection as Unavailable, Slow or Fast from MAUI's Connectivity state. It
 * checks the access level first, then the connection profiles in a fixed order, and reports
 * Unavailable if reading them throws.
 */
using Microsoft.Maui.Networking;
using LorviVio.Enums;
using LorviVio.Interfaces;

namespace LorviVio.Services.DeviceNetworkInfo;

public class DeviceNetworkInfo : IDeviceNetworkInfo
{
   private ILoggerService LoggerService;

   public DeviceNetworkInfo(ILoggerService loggerService)
   {
      LoggerService = loggerService;
   }

   public NetworkSpeed GetNetworkSpeed()
   {
      try
      {
         var connection = Connectivity.NetworkAccess;
         // Access to a local network without internet counts as unavailable, the same as no
         // network.
         if (connection == NetworkAccess.None || connection == NetworkAccess.Unknown || connection == NetworkAccess.Local)
            return NetworkSpeed.Unavailable;

         // Ethernet takes precedence over every other profile, including Unknown.
         if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.Ethernet))
            return NetworkSpeed.Fast;

         // Unknown is checked before WiFi, so a profile list with both reports Unavailable.
         if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.Unknown))
            return NetworkSpeed.Unavailable;

         if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi))
            return NetworkSpeed.Fast;

         // Any other profile, such as Cellular or Bluetooth, is rated Slow.
         return NetworkSpeed.Slow;
      }
      catch (Exception ex)
      {
         LoggerService.LogException("DeviceNetworkInfo.Android.GetNetworkSpeed", ex);
         return NetworkSpeed.Unavailable;
      }
   }
}
