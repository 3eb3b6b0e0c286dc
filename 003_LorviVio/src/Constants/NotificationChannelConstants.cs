/*
 * Defines channel identifiers, action identifiers, payload keys and channel descriptions for
 * geofence, security PIN and BLE notifications. The identifiers are const strings. The
 * descriptions are static fields filled from LanguageResource when the class is first initialised,
 * so they keep the text the resource gave at that moment.
 */
using LorviVio.Attributes;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Constants
{
    internal class NotificationChannelConstants
    {

        //Reserved key string for channel.  GeoFenceNotificationService must match
        public const string GeoFenceChannelIdentifierLegacyV1 = "com.velnevel.dranonoremote.geofence";
        /// <summary>
        /// The v2 identifier differs from LegacyV1 only by its suffix. Both stay defined, so code
        /// can refer to the old channel string as well as the new one.
        /// </summary>
        public const string GeoFenceChannelIdentifier = "com.velnevel.dranonoremote.geofencev2";
        public static string GeoFenceChannelDescription = LanguageResource.GeoActionNotificationChannelDescription;
        public const string GeoFenceTriggerActionIdentifier = "geofencetrigger";
        public const string GeoFenceCancelActionIdentifier = "geofencecancel";
        public const string GeoFencePayload = "GeoFencePayload";


        //Reserved key string for channel for pin entered
        public const string EnterSecurityPin = "EnterSecurityPin";
        public static string EnterSecurityPinChannelDescription = LanguageResource.EnterPinNotificationDescription;

        /// <summary>
        /// Payload and cancel keys for the PIN notification sit alongside its reverse-domain
        /// identifier below.
        /// </summary>
        public const string EnterSecurityPinPayload = "EnterSecurityPinPayload";
        public const string EnterSecurityPinCancel = "EnterSecurityPinCancel";
        public const string EnterSecurityPinIdentifier = "com.velnevel.dranonoremote.securitypin";

        /// <summary>
        /// Typed long, so it fits 64-bit millisecond values without a cast.
        /// </summary>
        public const long GeoFenceNotificationExpiryMilliseconds = 300000;  // 5 * 60 *1000

        //reserved key string for channel.  GeoFenceNotificationService must match
        public const string IosGeoFenceChannelIdentifier = "com.velnevel.dranonoremote.iosGeoFence";
        public static string IosGeoFenceChannelDescription = LanguageResource.IosGeoActionNotificationChannelDescription;

        public const string BleChannelIdentifier = "com.velnevel.dranonoremote.blechannel";
        public static string BleChannelDescription = LanguageResource.BleNotificationChannelDescription;
    }
}
