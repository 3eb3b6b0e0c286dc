/*
 * Collects server base addresses for the API and access-sharing services, plus the controller and
 * endpoint names used with them. The first block holds full addresses per region and environment.
 * The rest are bare name segments grouped by general API, OTP, backup, updates and access sharing.
 * Some values repeat ones in ApiConstants, but each class keeps its own copy, so editing one does
 * not change the other.
 */
namespace LorviVio.Constants
{
    public static class WebApiConstants 
    {

        //API
        public const string ServerEndpointSouthAfrica = "https://za.remote-api.example";
        public const string ServerEndpointAustralia = "https://au.remote-api.example";
        /// <summary>
        /// This development address differs from ApiConstants.ServerEndpointDevelop, so the two
        /// classes hold different development hosts.
        /// </summary>
        public const string ServerEndpointDevelop = "http://192.168.8.136:81";
        /// <summary>
        /// The production sharing addresses carry an explicit port, 4446. The staging address names
        /// none, so it uses the https default port.
        /// </summary>
        public const string AccessSharingApiStaging = "https://staging.sharing-api.example";
        public const string AccessSharingApiProductionZa = "https://za.sharing-api.example:4446";
        public const string AccessSharingApiProductionAu = "https://au.sharing-api.example:4446";
		public const string ServerEndpointLocal = "http://localendpoint";

        public const string RemotesAppTranslationController = "RemotesAppTranslation";
        public const string AddOrUpdateRemotesUserController = "AddOrUpdateRemotesUser";
        public const string AddOrUpdateRemotesUserUpdatedController = "AddOrUpdateRemotesUserUpdated";
        public const string RemoveRemotesUserControler = "RemoveRemotesUser";
        public const string UpdateUserPlayerIdController = "UpdateUserPlayerId";
        public const string AddOrUpdateAppleSignInUserInfoController = "AddOrUpdateAppleSignInUserInfo";
        public const string RemoveAppleSignInUserInfoController = "RemoveAppleSignInUserInfo";
        public const string GetAppleSignInUserInfoController = "GetAppleSignInUserInfo";

        public const string SendOtpController = "SendOtp";
        public const string ValidateOtpController = "ValidateOtp";

        public const string RemotesAppBackupController = "RemotesAppBackup";

        public const string AppUpdateController = "AppUpdate";
        /// <summary>
        /// The field name and its text share the same spelling. AuthenticateApiKeyEndpoint further
        /// down is a separate string that ends in Endpoint.
        /// </summary>
        public const string AuhtenticateApiKeyController = "AuhtenticateApiKey";
        public const string AddOrUpdateRemotesAppBackupEndpoint = "AddOrUpdateRemotesAppBackup";
        public const string GetLatestRemotesAppBackupEndpoint = "GetLatestRemotesAppBackup";
        public const string GetLatestRemotesAppBackupMetaDataEndpoint = "GetLatestRemotesAppBackupMetaData";
        public const string AddOrUpdateAppVersionEndpoint =  "AddOrUpdateAppVersion";
        public const string GetAppVersionEndpoint = "GetAppVersion";
        public const string DownloadLatestDranoNoRemoteApkEndpoint = "DownloadLatestDranoNoRemoteApk";
		public const string DownloadLatestDranoNoRemoteAlphaApkEndpoint = "DownloadLatestDranoNoRemoteAlphaApk";
		public const string AuthenticateApiKeyEndpoint = "AuthenticateApiKeyEndpoint";




        /// <summary>
        /// Controller names for the access sharing service. Activation and AccessLog are shorter
        /// texts than their field names.
        /// </summary>
        public const string AccessSharingController = "AccessSharing";
        public const string AccessSharingActivationController = "Activation";
        public const string AccessSharingAccessLogsController = "AccessLog";
        public const string AccessSharingPermissionToShare = "PermissionToShare";

        /// <summary>
        /// Endpoint names under those controllers. Several texts differ from their field names:
        /// AddSharedAccessEndpoint is "AddOrUpdateAccess" and GetSharedAccessesEndpoint is
        /// "GetAccessesByUserNumber", so trace calls by the text.
        /// </summary>
        public const string AddSharedAccessEndpoint = "AddOrUpdateAccess";
        public const string GetSharedAccessesEndpoint = "GetAccessesByUserNumber";
        public const string AcceptSharedAccessEndpoint = "AcceptAccessShare";
        public const string SendActivationEndpoint = "SendActivation";
        public const string DeleteSharedAccessEndpoint = "DeleteSharedAccess";
        public const string DeleteUserFromSharedAccessEndpoint = "DeleteUserFromSharedAccess";
        public const string RefreshUserTriggersEndpoint = "RefreshUserTriggers";
        public const string RevokeOrReinstateAccessShareEndpoint = "RevokeOrReinstateAccessShare";
        public const string GetAccessLogsByShareGuidEndpoint = "GetAccessLogsByShareGuid";
        public const string ActivationDeviceResultEndPoint = "ActivationDeviceResult";
        public const string AddPermissionToShareAccessEndPoint = "AddPermissionToShareAccess";
        public const string RevokePermissionToShareAccessEndPoint = "RevokePermissionToShareAccess";
        public const string CheckPermissionToShareAccessEndPoint = "CheckPermissionToShareAccess";


    }
}
