/*
 * Decides whether the user must prove their identity with a PIN or with biometrics, and stores the
 * settings behind that decision. AuthenticateUser loads the configuration through
 * GetAuthenticationConfiguration. It then applies rules based on the request type and the
 * in-memory `_startupAuthenticationPerformed` flag, and hands off to HandleAuthentication.
 * HandleAuthentication picks PinAuthentication, or FingerprintAuthentication with a PIN fallback.
 * The configuration is a JSON-serialized UserAuthenticationModel kept under
 * "UserAuthenticationConfig" in secure storage, with MAUI Preferences as a read fallback.
 * SetAuthenticationConfiguration merges partial updates onto the stored model, and ChangePin
 * checks the current PIN before saving a new one through it.
 */
using LorviVio.Models;
using LorviVio.Interfaces;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using LorviVio.Enums;
using LorviVio.Resources.LanguageResources;
using LorviVio.Models.Security;
using LorviVio.Enums.Security;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Prism.Navigation;

namespace LorviVio.Services;

/// <summary>
/// User authentication service.
/// </summary>
class UserAuthenticationService : IUserAuthenticationService
{
    private INavigationService _navigationService;
    private ICustomToastService _customToastService;
    private ILoggerService _loggerService;
    private IAlertService _alertService;
    private ITaskManager _taskManager;
    private ISecureStorageService _secureStorageService;

    #region ToggleFingerprint

    /// <summary>
    /// Constructor for the app service class.
    /// </summary>
    /// <param name="navigationService"></param>
    /// <param name="customToastService"></param>
    /// <param name="loggerService"></param>
    /// <param name="alertService"></param>
    /// <param name="taskManager"></param>
    /// <param name="secureStorageService"></param>
    public UserAuthenticationService(INavigationService navigationService, ICustomToastService customToastService, 
                                    ILoggerService loggerService, IAlertService alertService, ITaskManager taskManager,
                                    ISecureStorageService secureStorageService)
    {
        _navigationService = navigationService;
        _customToastService = customToastService;
        _loggerService = loggerService;
        _alertService = alertService;
        _taskManager = taskManager;
        _secureStorageService = secureStorageService;
    }

    /// <summary>
    /// Records, for the lifetime of this service instance, that a startup or authentication-page
    /// check succeeded. Nothing here resets it. Once it is true, later startup and page requests
    /// succeed without a prompt, and Action requests without the activation flag succeed instead of
    /// returning NotPerformed.
    /// </summary>
    private bool _startupAuthenticationPerformed = false;

    /// <summary>
    /// Authenticate the user.
    /// </summary>
    public async Task<UserAuthenticationResultModel> AuthenticateUser(AuthenticationRequestTypeEnum authenticationRequestType)
    {
        _loggerService.LogEvent("Authenticate User", new { });

        // The all-off defaults below are only used in memory for this call and are not saved.
        // Storing defaults on first run is done inside GetAuthenticationConfiguration.
        UserAuthenticationModel? authenticationConfiguration = await GetAuthenticationConfiguration();

        if(authenticationConfiguration == null) 
        {
            authenticationConfiguration = new UserAuthenticationModel();
            authenticationConfiguration.FingerprintEnabled = false;
            authenticationConfiguration.Pin = String.Empty;
            authenticationConfiguration.PinEnabled = false;
            authenticationConfiguration.RequestAuthOnAppStartup = false;
            authenticationConfiguration.RequestAuthOnActivationSent = false;
        }

        // With no stored PIN every request type succeeds at once, even when FingerprintEnabled is
        // true, so fingerprint protection only applies once a PIN exists.
        if (authenticationConfiguration.Pin == String.Empty)
            return new UserAuthenticationResultModel()
            {
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess
            };

        var requestAuthOnActivationSent = authenticationConfiguration.RequestAuthOnActivationSent;
        var requestAuthOnAppStartup = authenticationConfiguration.RequestAuthOnAppStartup;

        //There are three scenarios when this should happen:
        //1) This is an action authentication, & the remote 'linking' has been sent and if so this will cause a further authentication when it launches.
        //2) This is a startup authentication & it is scheduled to authenticate at startup, and;
        //3) This is a call from the authentication page, which follows the same rules as a startup authentication.
        switch (authenticationRequestType)
        {
            // An Action request goes on to a real prompt only when RequestAuthOnActivationSent is
            // true. Otherwise it returns without prompting. For example, RequestAuthOnAppStartup
            // true with the flag still false gives NotPerformed, telling the caller the startup
            // check has not happened yet. In every other case it gives success.
            case AuthenticationRequestTypeEnum.Action:
                if(requestAuthOnActivationSent == true) break;
                else
                {
                    //For the scenario where the activation was sent and the app is re-launching.
                    if (requestAuthOnAppStartup == true && _startupAuthenticationPerformed == false)
                    {
                        return new UserAuthenticationResultModel()
                        {
                            AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationNotPerformed
                        };
                    }
                    else
                    {
                        //Ths is the scenario where the activation has been sent after the app has already authenticated at startup.
                        return new UserAuthenticationResultModel()
                        {
                            AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess
                        };
                    }
                }  
            case AuthenticationRequestTypeEnum.AppStartup:
            case AuthenticationRequestTypeEnum.AppAuthenticationPage:
                // Startup and page requests prompt only when startup authentication is configured
                // and has not yet succeeded in this instance. For example, RequestAuthOnAppStartup
                // null or false returns success without any prompt, because `!= true` treats null
                // as not requested.
                if (requestAuthOnAppStartup != true || _startupAuthenticationPerformed == true)
                {
                    return new UserAuthenticationResultModel()
                    {
                        AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess
                    };
                }
                break;
        }

        // Reached only from an Action request with the activation flag set, or from a startup or
        // page request whose startup check is still pending.
        UserAuthenticationResultModel result = await HandleAuthentication(authenticationConfiguration);


        // Only startup and page requests set the flag. A successful Action prompt does not count
        // as the startup check, so the startup prompt can still appear later.
        if(authenticationRequestType == AuthenticationRequestTypeEnum.AppStartup || 
            authenticationRequestType == AuthenticationRequestTypeEnum.AppAuthenticationPage)
        {
            if (result.AuthenticationStatus == UserAuthenticationStatusEnum.AuthenticationSuccess)
            {
                _startupAuthenticationPerformed = true;
            }
        }

        if(result.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
        {
            if (authenticationRequestType == AuthenticationRequestTypeEnum.AppStartup)
            {
                // After a failed or cancelled startup prompt, the app navigates on the main thread
                // 300 ms later to the authentication page. The leading "/" makes Prism reset the
                // navigation stack. Page requests do not navigate from here.
                _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(300), async () =>
                {
                    await _navigationService.NavigateAsync("/NavigationPage/AppAuthenticationPage");
                });
            }
        }

        return result;
    }

    /// <summary>
    /// PIN takes precedence: when PinEnabled is true the fingerprint is never tried. With only the
    /// fingerprint enabled, a Failed fingerprint result, which also covers biometrics being
    /// unavailable, falls back to the PIN prompt. Any other fingerprint status is returned as it
    /// is. With neither option enabled, the result is success.
    /// </summary>
    private async Task<UserAuthenticationResultModel> HandleAuthentication(UserAuthenticationModel authenticationConfiguration)
    {
        if (authenticationConfiguration.FingerprintEnabled != true && authenticationConfiguration.PinEnabled != true)
        {
            return new UserAuthenticationResultModel()
            {
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess
            };
        }
        else
        {
            if (authenticationConfiguration.PinEnabled == true)
            {
                return await PinAuthentication();
            }
            else
            {
                if(authenticationConfiguration.FingerprintEnabled == true)
                {
                    UserAuthenticationResultModel fpResult = await FingerprintAuthentication();
                    if (fpResult.AuthenticationStatus == UserAuthenticationStatusEnum.AuthenticationFailed)
                    {
                        return await PinAuthentication();
                    }
                    else
                    {
                        return fpResult;
                    };
                }
            }

            return new UserAuthenticationResultModel()
            {
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationFailed
            };
        }
    }

    /// <summary>
    /// Get the authentication configuration.
    /// </summary>
    /// <returns></returns>
    public async Task<UserAuthenticationModel> GetAuthenticationConfiguration()
    {
        // Secure storage is read first. Preferences is used when the secure read throws or returns
        // nothing. Defaults are created only when both are empty.
        _loggerService.LogEvent("Get Authentication Configuration", new { });

        string userAuthenticationModelString = "";
 
        try
        {
            // Secure storage comes first; Preferences holds the fallback copy written when a secure
            // write of the first-run defaults throws, so both must keep using the same key.
            userAuthenticationModelString = await _secureStorageService.GetAsync("UserAuthenticationConfig");
        }
        catch (Exception ex)
        {
            _loggerService.LogException(ex.Message, ex);

            if (Preferences.ContainsKey("UserAuthenticationConfig"))
            {
                userAuthenticationModelString = Preferences.Get("UserAuthenticationConfig", string.Empty);
            }
        }

        // Also covers a secure read that succeeded but returned null or empty, so a Preferences
        // copy written after an earlier failed secure write is still found.
        if (string.IsNullOrEmpty(userAuthenticationModelString) && Preferences.ContainsKey("UserAuthenticationConfig"))
        {
            userAuthenticationModelString = Preferences.Get("UserAuthenticationConfig", string.Empty);
        }

        // The defaults have an empty PIN, so AuthenticateUser and PinAuthentication treat a first
        // run as needing no authentication.
        if (string.IsNullOrEmpty(userAuthenticationModelString)) 
        {
            //The first time the app is run, the authentication configuration will be null.
            //In this case we need to create a new one and save it to storage.
            UserAuthenticationModel userAuthenticationModelInit = new UserAuthenticationModel
            {
                FingerprintEnabled = false,
                Pin = String.Empty,
                PinEnabled = false,
                RequestAuthOnAppStartup = false,
                RequestAuthOnActivationSent = false
            };

            userAuthenticationModelString = JsonConvert.SerializeObject(userAuthenticationModelInit);

            try
            {
                await _secureStorageService.SetAsync("UserAuthenticationConfig", userAuthenticationModelString);

            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex.Message, ex);

                // The defaults hold no PIN, so this fallback copy is written to Preferences when
                // the secure write throws.
                Preferences.Set("UserAuthenticationConfig", userAuthenticationModelString);
            }
        }

        // The string comes from secure storage, from Preferences, or from the defaults just
        // serialized.
        var deserializedUserAuthenticationModel = JsonConvert.DeserializeObject<UserAuthenticationModel>(userAuthenticationModelString);

        // Biometric availability is checked again on every read. On a device without usable
        // biometrics, FingerprintEnabled is forced to false both in the returned model and in
        // storage, so callers never see fingerprint switched on there.
        if(await CrossFingerprint.Current.IsAvailableAsync(false) == false)
        {
            deserializedUserAuthenticationModel.FingerprintEnabled = false;

            userAuthenticationModelString = JsonConvert.SerializeObject(deserializedUserAuthenticationModel);

            try
            {
                await _secureStorageService.SetAsync("UserAuthenticationConfig", userAuthenticationModelString);

            }
            catch (Exception ex)
            {
                // This copy holds the PIN, so it is not written to plain preferences; the next read
                // switches fingerprint off again.
                _loggerService.LogException(ex.Message, ex);
            }
        }


        return deserializedUserAuthenticationModel;
    }

    /// <summary>
    /// Set the authentication configuration.
    /// </summary>
    public async Task<UserAuthenticationResultModel> SetAuthenticationConfiguration(UserAuthenticationModel authenticationModel)
    {
        // Only the flags are logged. The PIN in the request is left out of the log entry.
        _loggerService.LogEvent("Get Authentication Configuration", new
        {
            authenticationModel.FingerprintEnabled,
            authenticationModel.PinEnabled,
            authenticationModel.RequestAuthOnAppStartup,
            authenticationModel.RequestAuthOnActivationSent,
            authenticationModel.ShowPinPagePopUp
        });

        // An explicit request to enable the fingerprint fails before any prompt or storage access
        // when biometrics are unavailable, and the user gets a toast on the main thread.
        if(authenticationModel.FingerprintEnabled is true)
        {
            if (await CrossFingerprint.Current.IsAvailableAsync(false) == false)
            {
                _taskManager.InvokeOnMainThread(() =>
                {
                    _customToastService.Long(LorviVio.Resources.LanguageResources.LanguageResource.BiometricsNotConfigured);
                });

                return new UserAuthenticationResultModel()
                {
                    AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationFailed
                };
            }
        }

        // A request without a PIN, such as one that only toggles flags, must pass the current-PIN
        // prompt when ShowPinPagePopUp is set. PinAuthentication succeeds without prompting when
        // no PIN is stored, and a cancelled or wrong entry is returned unchanged.
        if (String.IsNullOrEmpty(authenticationModel.Pin))
        {
            UserAuthenticationResultModel pinResult;

            if (authenticationModel.ShowPinPagePopUp) {
                pinResult = await PinAuthentication();
            } else {
                // Without the pop-up the check is skipped and treated as success, so the flags are
                // saved without asking for the PIN.
                pinResult = new UserAuthenticationResultModel() { AuthenticationPin = authenticationModel.Pin, AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess }; ;
            }

            if (pinResult.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
            {
                return pinResult;
            }
        }

        //Get the current config model
        var currentAuthenticationModel = await GetAuthenticationConfiguration() ?? new UserAuthenticationModel
        {
            FingerprintEnabled = false,
            PinEnabled = false,
            Pin = String.Empty,
            RequestAuthOnAppStartup = false,
            RequestAuthOnActivationSent = false
        };


        //Change any values submitted in the authentication model 
        currentAuthenticationModel.FingerprintEnabled = authenticationModel.FingerprintEnabled ?? currentAuthenticationModel.FingerprintEnabled;
        // Null request fields keep the stored values, so callers can send a partial model, as
        // ChangePin does with only Pin set. An empty PIN also keeps the stored
        // PIN.
        currentAuthenticationModel.PinEnabled = authenticationModel.PinEnabled ?? currentAuthenticationModel.PinEnabled;
        // For example, stored Pin "1234" and request Pin "" keep "1234", so this method can
        // replace a PIN but never clear one.
        currentAuthenticationModel.Pin = String.IsNullOrEmpty(authenticationModel.Pin) ? currentAuthenticationModel.Pin : authenticationModel.Pin;
        currentAuthenticationModel.RequestAuthOnAppStartup = authenticationModel.RequestAuthOnAppStartup ?? currentAuthenticationModel.RequestAuthOnAppStartup;
        currentAuthenticationModel.RequestAuthOnActivationSent = authenticationModel.RequestAuthOnActivationSent ?? currentAuthenticationModel.RequestAuthOnActivationSent;

        // Checked again after merging, so a fingerprint flag that is still true from storage, kept
        // because the request left it null, is also validated.
        if(currentAuthenticationModel.FingerprintEnabled == true)
        {
            if (await CrossFingerprint.Current.IsAvailableAsync(false) == false)
            {
                _taskManager.InvokeOnMainThread(() =>
                {
                    _customToastService.Long(LorviVio.Resources.LanguageResources.LanguageResource.BiometricsNotConfigured);
                });

                return new UserAuthenticationResultModel()
                {
                    AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationFailed
                };
            }
        }

        string serializedAuthenticationModel = JsonConvert.SerializeObject(currentAuthenticationModel);

        try
        {
            // Unlike GetAuthenticationConfiguration, a failed secure write here returns Failed
            // rather than falling back to Preferences.
            await _secureStorageService.SetAsync("UserAuthenticationConfig", serializedAuthenticationModel);

        }
        catch (Exception ex)
        {
            _loggerService.LogException(ex.Message, ex);

            // The configuration holds the PIN, so it is not kept in plain preferences instead.
            return new UserAuthenticationResultModel()
            {
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationFailed
            };
        }

        return new UserAuthenticationResultModel()
        {
            AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess
        };
    }

    /// <summary>
    /// Change the pin.
    /// </summary>
    /// <returns></returns>
    public async Task<UserAuthenticationResultModel> ChangePin()
    {
        _loggerService.LogEvent("Change Pin", new { });

        //First check the pin they entered is the current pin.
        UserAuthenticationResultModel pinResult = await PinAuthentication(changePin: true);

        if (pinResult.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
        {
            //Return the pin result. If it's incorrect it could be failed or not performed (User cancelled).
            return pinResult;
        }

        UserAuthenticationResultModel result = new UserAuthenticationResultModel
        {
            AuthenticationPin = String.Empty,
            AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationFailed
        };

        //Get the new pin (twice to verify)
        string firstEnteredPin = await _alertService.DisplayAlertWithOTPStepper(LanguageResource.EnterNewPin);

        // A new PIN must be at least 4 characters. An empty or shorter entry is treated as a
        // cancellation and returns the Failed result above with an empty PIN.
        if (String.IsNullOrEmpty(firstEnteredPin) || firstEnteredPin.Length < 4)
        {
            _customToastService.Long(LorviVio.Resources.LanguageResources.LanguageResource.PinChangeCancelled);

            return result;
        }

        // The confirmation is not length-checked on its own. It only has to equal the first entry
        // exactly.
        string secondEnteredPin = await _alertService.DisplayAlertWithOTPStepper(LanguageResource.ConfirmNewPin);

        //Check they're the same.
        if (firstEnteredPin == secondEnteredPin)
        {
            // The returned result carries the new PIN so the caller can use it without reading
            // storage again.
            result = new UserAuthenticationResultModel
            {
                AuthenticationPin = firstEnteredPin,
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess,
            };

            _customToastService.Long(LorviVio.Resources.LanguageResources.LanguageResource.PinChanged);

            //Save the new pin.
            UserAuthenticationModel pinAuthenticationModel = new UserAuthenticationModel
            {
                Pin = result.AuthenticationPin
            };

            // Only Pin is set, so the merge in SetAuthenticationConfiguration keeps every stored
            // flag. Because the PIN is non-empty, that method does not ask for the current PIN a
            // second time.
            await SetAuthenticationConfiguration(pinAuthenticationModel);
        }
        else
        {
            _customToastService.Long(LorviVio.Resources.LanguageResources.LanguageResource.PinMismatched);
        }

        return result;
    }

    /// <summary>
    /// Check that biometrics are available.
    /// </summary>
    /// <returns></returns>
    public async Task<bool> IsBiometricsAvailable()
    {
        // Also shows the not-configured toast on the main thread, so every false result is visible
        // to the user.
        if (await CrossFingerprint.Current.IsAvailableAsync(false) == false)
        {
            _taskManager.InvokeOnMainThread(() =>
            {
                _customToastService.Long(LorviVio.Resources.LanguageResources.LanguageResource.BiometricsNotConfigured);
            });
            return false;
        }
        else
        {
            return true;
        }
    }

    #endregion

    #region PrivateMethods

    /// <summary>
    /// Reads the configuration fresh on every call. An empty stored PIN succeeds at once without a
    /// prompt, so the result always reflects the currently saved PIN.
    /// </summary>
    private async Task<UserAuthenticationResultModel> PinAuthentication(bool changePin = false)
    {
        _loggerService.LogEvent("Pin Authentication", new { });

        UserAuthenticationModel authenticationConfig = await GetAuthenticationConfiguration();

        if (authenticationConfig.Pin == String.Empty)
        {
            return new UserAuthenticationResultModel()
            {
                AuthenticationPin = String.Empty,
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess
            };
        }

        // The prompt text is chosen by the changePin flag. ChangePin passes true to ask for the
        // current PIN.
        string enteredPin = await _alertService.DisplayAlertWithOTPStepper(changePin == true ? LanguageResource.EnterCurrentPin : LanguageResource.EnterPin);

        // An empty entry means the user dismissed the stepper. It maps to NotPerformed, which is
        // distinct from Failed, so callers can tell a cancel from a wrong PIN.
        if (enteredPin == String.Empty)
        {
            return new UserAuthenticationResultModel()
            {
                AuthenticationPin = String.Empty,
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationNotPerformed
            };
        }

        UserAuthenticationResultModel result;

        // An exact string comparison against the stored PIN. The entered value is returned in both
        // outcomes.
        if (enteredPin != authenticationConfig.Pin)
        {
            result = new UserAuthenticationResultModel()
            {
                AuthenticationPin = enteredPin,
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationFailed
            };
        }
        else
        {
            result = new UserAuthenticationResultModel()
            {
                AuthenticationPin = enteredPin,
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess
            };
        }

        // The incorrect-PIN toast appears only on Failed. A cancel returned earlier and shows
        // nothing.
        if (result.AuthenticationStatus == UserAuthenticationStatusEnum.AuthenticationFailed)
        {
            _taskManager.InvokeOnMainThread(() =>
            {
                _customToastService.Long(LorviVio.Resources.LanguageResources.LanguageResource.IncorrectPin);
            });
        }

        return result;
    }

    /// <summary>
    /// Returns Failed both when biometrics are unavailable and when the scan does not authenticate,
    /// because HandleAuthentication falls back to the PIN prompt only on Failed.
    /// </summary>
    private async Task<UserAuthenticationResultModel> FingerprintAuthentication()
    {
        _loggerService.LogEvent("Pin Authentication", new { });

        if (await CrossFingerprint.Current.IsAvailableAsync(false) == false)
        {
            _taskManager.InvokeOnMainThread(() =>
            {
                _customToastService.Long(LorviVio.Resources.LanguageResources.LanguageResource.BiometricsNotConfigured);
            });

            return new UserAuthenticationResultModel()
            {
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationFailed
            };
        }

       
        AuthenticationRequestConfiguration conf = new AuthenticationRequestConfiguration(LanguageResource.Authentication, LanguageResource.AuthenticateForAccess);
        // Created up front so that authResult is not null even if the main-thread delegate does
        // not assign it.
        FingerprintAuthenticationResult authResult = new FingerprintAuthenticationResult();

        // The system biometric prompt runs on the main thread and is awaited there. The lambda
        // writes its outcome to the captured authResult.
        await _taskManager.InvokeOnMainThreadAsync(async () =>
        {
            authResult = await CrossFingerprint.Current.AuthenticateAsync(conf);
        });
        
        // Any non-authenticated outcome from the plugin, including a user cancel, ends as Failed
        // below rather than NotPerformed.
        if (authResult.Authenticated)
            return new UserAuthenticationResultModel()
            {
                AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationSuccess
            };

        //else show PIN
        _taskManager.InvokeOnMainThread(() =>
        {
            _customToastService.Long(LorviVio.Resources.LanguageResources.LanguageResource.AuthenticationFailed);
        });

        return new UserAuthenticationResultModel()
        {
            AuthenticationStatus = UserAuthenticationStatusEnum.AuthenticationFailed
        };
    }

    #endregion
}
