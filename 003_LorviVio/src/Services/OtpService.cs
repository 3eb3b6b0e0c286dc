/*
 * Handles phone verification by one-time code: requesting a code, verifying it, and a retired
 * device registration that exchanges the verified token for an access token. Request and verify
 * bodies are serialised to JSON, encrypted, Base64-encoded and posted through the legacy API
 * service. After a successful request a one-second timer counts up to a 60-second cooldown and
 * publishes the remaining seconds on each tick. Each tick also saves the count to preferences, so
 * CheckPersistedCooldown can resume the cooldown after a restart. VerifyOtp must succeed before
 * RegisterDevice, because it stores the token that registration reads and then removes.
 */
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using LorviVio.Enums;
using LorviVio.Events.Otp;
using LorviVio.Interfaces;
using LorviVio.Models.Api;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Prism.Events;

namespace LorviVio.Services;

class OtpService : IOtpService
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ILegacyApiService _legacyApiService;
    private readonly IAlertService _alertService;
    private readonly IUserRegistrationService _userRegistrationService;
    private readonly ISecureStorageService _secureStorageService;

    const int OtpCooldownSeconds = 60;

    /// <summary>
    /// Seconds elapsed in the current cooldown; zero means no cooldown is counting and a new code
    /// may be requested.
    /// </summary>
    int _currentOtpCooldownSeconds;
    
    TimerWithCancellation? _otpCooldownTimer;
    
    public OtpService(IEventAggregator eventAggregator, ILegacyApiService legacyApiService, IAlertService alertService,
        IUserRegistrationService userRegistrationService, ISecureStorageService secureStorageService)
    {
        _eventAggregator = eventAggregator;
        _legacyApiService = legacyApiService;
        _alertService = alertService;
        _userRegistrationService = userRegistrationService;
        _secureStorageService = secureStorageService;
    }
    
    public async Task<bool> RequestOtp(string number, OtpPlatformEnum channel)
    {
        // While a cooldown is counting, further requests are refused without contacting the
        // server.
        if (_currentOtpCooldownSeconds != 0) return false;
        
        bool otpRequestSuccessful = await SendOtp(number, channel);
        if (!otpRequestSuccessful) return otpRequestSuccessful;
        
        // The timer starts only after the send succeeds, so a failed request leaves no cooldown.
        _otpCooldownTimer = new TimerWithCancellation(TimeSpan.FromSeconds(1), OtpCooldownTimerHandler, false);
        _otpCooldownTimer.Start();
        
        return otpRequestSuccessful;
    }

    public async Task<bool> VerifyOtp(string phoneNumber, string userOtp)
    {
        ValidateOtpRequestApiModel validateOtpRequestApiModel = new()
        {
            MobileNumber = phoneNumber,
            OtpCode = userOtp
        };

        EncryptedApiModel encryptedApiModel = new()
        {
            EncryptedData = EncryptText(JsonSerializer.Serialize(validateOtpRequestApiModel))
        };

        HttpResponseMessage validateOtpResponse = await _legacyApiService.SendPostAsync("ValidateOtp", 
            encryptedApiModel, "", 5);

        // A non-success status is treated as a rejected code, and nothing is stored.
        if (!validateOtpResponse.IsSuccessStatusCode) return false;

        ValidateOtpResponseApiModel? responseURIModel =
            JsonSerializer.Deserialize<ValidateOtpResponseApiModel>(await validateOtpResponse.Content.ReadAsStringAsync());

        // Saved for RegisterDevice, which reads it to build its authorization header.
        await _secureStorageService.SetAsync("OtpToken", responseURIModel!.Token);

        return true;
    }

    [Obsolete]
    public async Task<bool> RegisterDevice(string completedNumber, CountryCode countryCode, string email, string name, bool marketingConsent, bool technicalBulletinConsent)
    {
        try
        {
            string appName = Microsoft.Maui.ApplicationModel.AppInfo.Name;
            string? otpToken = await _secureStorageService.GetAsync("OtpToken");
            
            // Without a verified code token, registration cannot proceed and returns false without
            // showing an alert.
            if (otpToken is null) return false;
            
            string accessToken = $"{appName}|{completedNumber}|{Microsoft.Maui.Devices.DeviceInfo.Manufacturer}{Microsoft.Maui.Devices.DeviceInfo.Model}{Microsoft.Maui.Devices.DeviceInfo.VersionString}";
            // The bearer value is the Base64 of
            // "appName|number|manufacturer+model+version:otpToken", encoded as ASCII.
            string encoded = Convert.ToBase64String(Encoding.ASCII.GetBytes(accessToken + ":" + otpToken));
            
            using (HttpClient client = new())
            {
                string serverUrl = GetServerUrl(countryCode) + "/api/MCROTPNumb";
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + encoded);
            
                Dictionary<string, string> formContent = new()
                {
                    {"Part1", appName},
                    {"Part2", Microsoft.Maui.ApplicationModel.AppInfo.BuildString}
                };
            
                FormUrlEncodedContent content = new (formContent);
                HttpResponseMessage responseMessage = await client.PostAsync(serverUrl, content);

                string? responseMessageString = await responseMessage.Content.ReadAsStringAsync();
                // The response body is a quoted Base64 string; the quotes are stripped before
                // decoding, and a malformed body throws into the catch below.
                byte[] bytes = Convert.FromBase64String(responseMessageString.Replace("\"", ""));
                string encoded2 = Encoding.Default.GetString(bytes);

                // The code token is used once: it is replaced by the access token as soon as
                // registration returns.
                _secureStorageService.Remove("OtpToken");
                await _secureStorageService.SetAsync("AccessToken", encoded2);
            }
        }
        catch (Exception)
        {
            // Any failure in network, decoding or storage shows one generic alert and returns
            // false, so the configuration flags below are set only after a full success.
            _alertService.DisplayAlert(LanguageResource.Otp, LanguageResource.OtpFailed, LanguageResource.Ok);
            return false;
        }

        Microsoft.Maui.Storage.Preferences.Set("AppIsConfigured", true);
        
        _userRegistrationService.RegisterUser(completedNumber,
            countryCode, name, email, marketingConsent, technicalBulletinConsent);

        if(countryCode is CountryCode.AU or CountryCode.NZ) 
            Microsoft.Maui.Storage.Preferences.Set("IsAustralasianUser", true);

        return true;
    }

    /// <summary>
    /// Australia and New Zealand share one server; every other country uses the default host.
    /// </summary>
    static string GetServerUrl(CountryCode countryCode) => countryCode switch
    {
        CountryCode.AU => "https://au.api.example",
        CountryCode.NZ => "https://au.api.example",
        _ => "https://za.api.example"
    };

    public int CheckPersistedCooldown()
    {
        int currentOtpCooldownSecondsTemp = Microsoft.Maui.Storage.Preferences.Get("OtpCooldownKey", 0);
        // Zero or negative means no cooldown was interrupted, and that value is returned
        // unchanged.
        if (currentOtpCooldownSecondsTemp <= 0) return currentOtpCooldownSecondsTemp;
        
        _currentOtpCooldownSeconds = currentOtpCooldownSecondsTemp;
        _otpCooldownTimer = new TimerWithCancellation(TimeSpan.FromSeconds(1), OtpCooldownTimerHandler, false);
        _otpCooldownTimer.Start();
        
        // Returns the remaining seconds: a persisted count of 20 resumes counting from 20 and
        // returns 40.
        return OtpCooldownSeconds - currentOtpCooldownSecondsTemp;
    }

    public void ClearCooldown()
    {
        _otpCooldownTimer?.Stop();
        _currentOtpCooldownSeconds = 0;
        
        // Persisting zero stops a later CheckPersistedCooldown from resuming this cooldown.
        Microsoft.Maui.Storage.Preferences.Set("OtpCooldownKey", 0);
    }

    void OtpCooldownTimerHandler()
    {
        // The count rises from its current value to 60; at 60 the expiry event fires and the count
        // resets to zero so RequestOtp accepts again.
        if (_currentOtpCooldownSeconds >= OtpCooldownSeconds)
        {
            _eventAggregator.GetEvent<OtpTimerExpiredEvent>().Publish();
            _currentOtpCooldownSeconds = 0;
        }
        else
        {
            // The handler restarts the timer itself on each tick until expiry, so no restart
            // follows the expiry branch. For example, after the first tick the count is 1 and
            // subscribers receive 59.
            _otpCooldownTimer!.Start();
            _currentOtpCooldownSeconds++;
            _eventAggregator.GetEvent<OtpTimerTickedEvent>().Publish(OtpCooldownSeconds - _currentOtpCooldownSeconds);
        }
        
        // Saved after every tick, including the reset to zero on expiry.
        Microsoft.Maui.Storage.Preferences.Set("OtpCooldownKey", _currentOtpCooldownSeconds);
    }
    
    async Task<bool> SendOtp(string phoneNumber, OtpPlatformEnum platform)
    {
        SendOtpRequestApiModel sendOtpRequestApiModel = new()
        {
            Message = LanguageResource.OtpMessage,
            MobileNumber = phoneNumber,
            OtpMechanism = platform
        };

        EncryptedApiModel encryptedApiModel = new()
        {
            EncryptedData = EncryptText(JsonSerializer.Serialize(sendOtpRequestApiModel))
        };
        
        HttpResponseMessage sendOtpResponse = await _legacyApiService.SendPostAsync("SendOtp", encryptedApiModel, "", 5);

        return sendOtpResponse.IsSuccessStatusCode;
    }

    [Obsolete]
    private string EncryptText(string text)
    {
        byte[] key = Encoding.UTF8.GetBytes("<ENCRYPTION_KEY>");
        byte[] bytesToBeEncrypted = Encoding.UTF8.GetBytes(text);
        
        // The UTF-8 key text is hashed to 32 bytes before it is used as key material.
        key = SHA256.Create().ComputeHash(key);
        
        byte[] passwordBytes = Encoding.UTF8.GetBytes("<ENCRYPTION_PREFIX>");
        // The encrypted message is the fixed prefix bytes followed by the plaintext bytes.
        byte[] bytesToBeEncrypted2 = new byte[passwordBytes.Length + bytesToBeEncrypted.Length];
        
        for (int i = 0; i < passwordBytes.Length; i++)
        {
            bytesToBeEncrypted2[i] = passwordBytes[i];
        }

        for (int j = 0; j < bytesToBeEncrypted.Length; j++)
        {
            bytesToBeEncrypted2[j + passwordBytes.Length] = bytesToBeEncrypted[j];
        }
        
        return Convert.ToBase64String(AesEncrypt(bytesToBeEncrypted2, key));
    }

    [Obsolete]
    static byte[] AesEncrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes)
    {
        byte[]? encryptedBytes = null;
        // The same bytes serve as both password and salt for the key derivation.
        byte[] saltBytes = passwordBytes;

        using (MemoryStream memoryStream = new ())
        {
            using RijndaelManaged cypher = new();
            
            cypher.KeySize = 256;
            cypher.BlockSize = 128;
            // Key and IV come from one derivation stream with 1000 iterations: the first 32 bytes
            // become the 256-bit key and the next 16 bytes the 128-bit IV.
            Rfc2898DeriveBytes keyDerivation = new(passwordBytes, saltBytes, 1000);
            cypher.Key = keyDerivation.GetBytes(cypher.KeySize / 8);
            cypher.IV = keyDerivation.GetBytes(cypher.BlockSize / 8);
            cypher.Mode = CipherMode.CBC;
            
            using (CryptoStream cryptoStream = new (memoryStream, cypher.CreateEncryptor(), CryptoStreamMode.Write))
            {
                cryptoStream.Write(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                // Closing the CryptoStream writes the final padded block; MemoryStream.ToArray
                // still returns the data after the stream is closed.
                cryptoStream.Close();
            }
            
            encryptedBytes = memoryStream.ToArray();
        }
        
        return encryptedBytes;
    }
}
