/*
 * Reverse-domain identifiers for two background jobs: a geofence trigger and an entered PIN.
 */
namespace LorviVio.Constants
{
    public class JobConstants
    {
        public const string GeoFenceTriggerJobIdentifier = "com.velnevel.dranonoremote.geofencetriggerjob";
        public const string PinEnteredJobIdentifier = "com.velnevel.dranonoremote.pinenteredjob";
    }
}
