
/*
 * Startup defaults: a player-ID placeholder text, a default app PIN, and a flag set to false.
 */
namespace LorviVio.Constants
{
    internal class InitializationConstants
    {

        public const string OnesignalPlayerIdUnavailable = "Unavailable";

        public const string AppPin = "0000";

        public const bool IsAlphaAppPinRequired = false;
    }
}
