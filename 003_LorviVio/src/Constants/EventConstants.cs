/*
 * Collects fixed, human-readable text labels for app steps and for action results such as
 * failures, cancellations and time-outs. Each value is const, so it is copied into the code that
 * uses it at compile time. Editing a text therefore only takes effect in code that is rebuilt
 * against it.
 */
namespace LorviVio.Constants
{
    public static class EventConstants
    {
        public const string ActivationNotFound = "Activation";
        public const string AddingDemoOperator = "Adding demo operator";
        public const string Initialising = "Initialising";
        public const string NavigatingTo = "Navigating to";
        public const string SettingupPage = "Setting up page";
        public const string UpdatingConfiguration = "Updating configuration";

        public const string DeviceRemoved = "Device removed";

        /// <summary>
        /// The labels from here to UnknownAction cover sending an action and its possible results.
        /// ActionFailed is the bare text, and the session key mismatch, time-barred user and
        /// unknown action texts each start with "Action failed.".
        /// </summary>
        public const string SendingActivation = "Sending Activation";
        public const string GetCountryCodes = "Getting country codes";
        public const string ActionFailed = "Action failed";
        public const string ActionCancelled = "Action cancelled";
        public const string TimedOut = "Timed out";
        public const string DeviceNotFound = "Device not found";
        public const string ActionSent = "Action Sent";
        public const string SessionKeyMismatch = "Action failed. Session key mismatch";
        public const string UserTimeBarred = "Action failed. This user is time-barred";
        public const string UnknownAction = "Action failed. Unknown Action";
        public const string UserNotRegistered = "User not registered via DranoNo Pro";
        public const string AuthenticationRequest = "Authentication Request";
        public const string ActivationRequest = "Activation Request";
        public const string SendPacket = "Send Packet";
        public const string SecurePrivateKey = "Secure Private Key";
        public const string EncryptPacket = "Encrypt Packet";
        public const string GetActivations = "Get Activations";
        /// <summary>
        /// The field names here spell favorites two ways, while both texts use "favourites".
        /// </summary>
        public const string AddFavorites = "Add favourites";
        public const string RemoveFavourites = "Remove favourites";
        public const string MapOperatorStatus = "Mapping operator status";
        public const string GetOverlayItems = "Get Overlay Items";
        public const string CheckBattery = "Check Battery";
        public const string CheckMains = "Check Mains";
        public const string CheckHealth = "Check Health";
        public const string CheckAlarm = "Check Alarm";
        public const string AuthenticateUser = "Authenticate User";
        public const string GetAuthenticationConfiguration = "Get Authentication Configuration";
        public const string SetAuthenticationConfiguration = "Set Authentication Configuration";
        public const string ChangePin = "Change Pin";
        public const string PinAuthentication = "Pin Authentication";
        public const string RegisterUser = "Register User";
        public const string ConnectionFailed = "Connection to operator failed";
        /// <summary>
        /// These Add labels name setup steps for a remote user template and for SDO, slider and
        /// swing items.
        /// </summary>
        public const string AddRemoteUser = "Add remote user template";
        public const string AddSdo = "Adding SDO";
        public const string AddSlider = "Adding Slider";
        public const string AddSwing = "Adding Swing";
        public const string TimeSet = "Time Set";
    }
}
