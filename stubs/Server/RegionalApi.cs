// Stands in for the regional API's app endpoints (OtpService, UserRegistrationService, BackupService, AppUpdateService
// post to https://api-{za|au}.example/api/...) and the registration API (OtpService.RegisterDevice posts to
// https://{za|au}.api.example/api/MCROTPNumb).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Server;

sealed class RegionalApi(Store store, Action<string, string> sms)
{
    // OtpService.EncryptText's key and prefix, as the app has them (placeholders in this copy).
    const string EncryptionKey = "<ENCRYPTION_KEY>";
    const string EncryptionPrefix = "<ENCRYPTION_PREFIX>";
    static readonly TimeSpan OtpLifetime = TimeSpan.FromMinutes(10);
    const int WhatsApp = 1;

    sealed record Encrypted(string EncryptedData);
    sealed record SendOtpRequest(string MobileNumber, int OtpMechanism, string Message);
    sealed record ValidateOtpRequest(string MobileNumber, string OtpCode);
    sealed record NumberRequest(string Number);
    sealed record UserNumberRequest(string UserNumber);
    sealed record AppVersionRequest(string AppName);

    public void Map(IEndpointRouteBuilder api, IEndpointRouteBuilder registration)
    {
        api.Post<Encrypted>("/SendOtp", SendOtp);
        api.Post<Encrypted>("/ValidateOtp", ValidateOtp);
        api.Post<RemotesUser>("/AddOrUpdateRemotesUserUpdated", AddOrUpdateUser);
        api.Post<NumberRequest>("/RemoveRemotesUser", request =>
            store.Change(state => request.Number != null && state.RemotesUsers.Remove(request.Number)) ? Results.Ok() : Results.NotFound());
        api.Post<AppVersionRequest>("/AppUpdate/GetAppVersion", request =>
            Api.Json(store.Read(state => request.AppName != null ? state.AppVersions.GetValueOrDefault(request.AppName) : null)));
        api.Post<UserNumberRequest>("/RemotesAppBackup/GetLatestRemotesAppBackupMetaData", request =>
            Api.Json(store.Read(state => Latest(state, request.UserNumber) is { } b ? b with { SerializedVersionedBackup = null } : null)));
        api.Post<UserNumberRequest>("/RemotesAppBackup/GetLatestRemotesAppBackup", request =>
            store.Read(state => Latest(state, request.UserNumber)) is { } backup ? Api.Json(backup) : Results.NotFound());
        api.Post<Backup>("/RemotesAppBackup/AddOrUpdateRemotesAppBackup", AddOrUpdateBackup);
        registration.MapPost("/MCROTPNumb", RegisterPhone);
    }

    /// <summary>Makes a four-digit code for the number and sends it by the channel asked (SMS or WhatsApp).</summary>
    IResult SendOtp(Encrypted body)
    {
        var request = Decrypt<SendOtpRequest>(body);
        if (string.IsNullOrEmpty(request?.MobileNumber))
            return Results.BadRequest();
        var code = RandomNumberGenerator.GetInt32(10000).ToString("D4");
        store.Change(state => state.Otps[request.MobileNumber] = new PendingOtp { Code = code, ExpiresUtc = DateTime.UtcNow + OtpLifetime });
        var text = $"{(string.IsNullOrEmpty(request.Message) ? "Your code:" : request.Message)} {code}";
        sms(request.MobileNumber, request.OtpMechanism == WhatsApp ? "WhatsApp: " + text : text);
        return Results.Ok();
    }

    /// <summary>A code sent to the number and not yet expired is used up, and answered with a token for RegisterPhone.</summary>
    IResult ValidateOtp(Encrypted body)
    {
        var request = Decrypt<ValidateOtpRequest>(body);
        if (request?.MobileNumber == null)
            return Results.BadRequest();
        var token = store.Change(state =>
        {
            if (!state.Otps.TryGetValue(request.MobileNumber, out var otp) || otp.Code != request.OtpCode || otp.ExpiresUtc < DateTime.UtcNow)
                return null;
            state.Otps.Remove(request.MobileNumber);
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            state.OtpTokens[token] = request.MobileNumber;
            return token;
        });
        return token == null ? Results.BadRequest() : Api.Json(new { Token = token });
    }

    /// <summary>
    /// Bearer base64("{app}|{number}|{device}:{otpToken}") with form Part1 (app name) and Part2 (build): the token of
    /// that number is used up and the phone gets an access token, answered as a JSON string of its base64.
    /// </summary>
    async Task<IResult> RegisterPhone(HttpRequest request)
    {
        var authorization = request.Headers.Authorization.ToString();
        if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal))
            return Results.Unauthorized();
        string credentials;
        try
        {
            credentials = Encoding.ASCII.GetString(Convert.FromBase64String(authorization["Bearer ".Length..]));
        }
        catch (FormatException)
        {
            return Results.Unauthorized();
        }
        var colon = credentials.LastIndexOf(':');
        var parts = credentials[..Math.Max(colon, 0)].Split('|');
        var otpToken = credentials[(colon + 1)..];
        var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
        var accessToken = store.Change(state =>
        {
            if (colon < 0 || parts.Length < 3 || !state.OtpTokens.TryGetValue(otpToken, out var number) || number != parts[1])
                return null;
            state.OtpTokens.Remove(otpToken);
            var accessToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
            state.AccessTokens[accessToken] = new AppRegistration
            {
                Number = number, AppName = form?["Part1"], Build = form?["Part2"], Device = parts[2], RegisteredUtc = DateTime.UtcNow
            };
            return accessToken;
        });
        return accessToken == null ? Results.Unauthorized() : Api.Json(Convert.ToBase64String(Encoding.UTF8.GetBytes(accessToken)));
    }

    IResult AddOrUpdateUser(RemotesUser user)
    {
        if (string.IsNullOrEmpty(user.Number))
            return Results.BadRequest();
        store.Change(state => state.RemotesUsers[user.Number] = user);
        return Results.Ok();
    }

    IResult AddOrUpdateBackup(Backup backup)
    {
        if (string.IsNullOrEmpty(backup.Guid) || string.IsNullOrEmpty(backup.UserNumber))
            return Results.BadRequest();
        var stored = backup with { IsSynced = true, LastSyncDate = DateTime.UtcNow };
        store.Change(state =>
        {
            state.Backups.RemoveAll(b => b.Guid == backup.Guid);
            state.Backups.Add(stored);
            return stored;
        });
        return Api.Json(stored with { SerializedVersionedBackup = null });
    }

    static Backup Latest(State state, string userNumber) =>
        state.Backups.Where(b => b.UserNumber == userNumber).MaxBy(b => b.CreatedDate);

    /// <summary>
    /// OtpService.EncryptText undone: AES-256-CBC with key and IV from PBKDF2-SHA1 (1000 rounds) over SHA-256 of the key,
    /// salted with the same bytes; the plaintext is the prefix then the request's JSON. Null when it is not that.
    /// </summary>
    static T Decrypt<T>(Encrypted body) where T : class
    {
        try
        {
            var key = SHA256.HashData(Encoding.UTF8.GetBytes(EncryptionKey));
            var derived = Rfc2898DeriveBytes.Pbkdf2(key, key, 1000, HashAlgorithmName.SHA1, 48);
            using var aes = Aes.Create();
            aes.Key = derived[..32];
            var plain = aes.DecryptCbc(Convert.FromBase64String(body.EncryptedData ?? ""), derived[32..]);
            var prefix = Encoding.UTF8.GetBytes(EncryptionPrefix);
            return plain.AsSpan().StartsWith(prefix) ? JsonSerializer.Deserialize<T>(plain.AsSpan(prefix.Length), Api.Wire) : null;
        }
        catch (Exception e) when (e is FormatException or CryptographicException or JsonException)
        {
            return null;
        }
    }
}
