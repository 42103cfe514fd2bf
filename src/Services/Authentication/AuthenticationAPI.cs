/*
 * Wraps the authentication and customer-account HTTP endpoints over one injected Flurl client.
 * Each call builds a path under "api" and deserializes the JSON reply. ChangePassword and
 * InfoRemote attach the bearer token stored in Settings, and Info reaches the server through
 * InfoRemote. The login, Facebook login, register and forgot-password calls send no token. Info
 * adds an offline fallback: it caches customer info in MonkeyCache's Barrel under a key built from
 * the stored customer GUID.
 */
using Flurl.Http;
using MonkeyCache.FileStore;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using DalriRa.Helpers;
using DalriRa.Services.Authentication.DTOs;

namespace DalriRa.Services.Authentication
{
    public class AuthenticationAPI : IAuthenticationAPI
    {
        private readonly IFlurlClient _flurlClient;

        public AuthenticationAPI(IFlurlClient flurlClient)
        {
            _flurlClient = flurlClient;
        }

        public Task<JObject> ChangePassword(string newPassword) =>
            _flurlClient.Request("api")
            .WithOAuthBearerToken(Settings.Token)
            .AppendPathSegment("customer")
            .AppendPathSegment("ChangePassword")
            .PostUrlEncodedAsync(new { newPassword }).ReceiveJson<JObject>();

        public Task<JObject> ForgotPassword(ForgotPasswordRequestDto request) =>
            _flurlClient.Request("api")
            .AppendPathSegment("auth")
            .AppendPathSegment("forgetpassword")
            .PostUrlEncodedAsync(new { email = request.Email }).ReceiveJson<JObject>();

        public async Task<InfoResponseDto> Info(bool force = false)
        {
            var key = $"Info_{Settings.CustGuid}";
            // The cached copy is used only while offline and before the entry expires. With
            // internet access, or with an expired entry, the call goes remote. While offline with
            // an expired entry, a failing request surfaces to the caller.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet && !Barrel.Current.IsExpired(key))
                return Barrel.Current.Get<InfoResponseDto>(key);
            else
            {
                var res = await InfoRemote().ConfigureAwait(false);
                // Each remote fetch overwrites the entry with a one-day expiry, so an offline
                // device can fall back on it for up to a day after its last online call.
                Barrel.Current.Add(key, res, TimeSpan.FromDays(1));
                return res;
            }
        }

        public Task<InfoResponseDto> InfoRemote()
            => _flurlClient.Request("api")
                  .WithOAuthBearerToken(Settings.Token)
                  .AppendPathSegment("customer")
                  .GetJsonAsync<InfoResponseDto>();

        public Task<LoginResponseDto> Login(LoginRequestDto request)
           => _flurlClient.Request("api")
             .AppendPathSegment("auth")
             .AppendPathSegment("Login")
             .PostUrlEncodedAsync(new
             {
                 email = request.Email,
                 password = request.Password,
                 userId = request.UserId,
                 deviceTypeId = request.DeviceTypeId,
                 lat = request.Lat,
                 longT = request.LongT
             })
             .ReceiveJson<LoginResponseDto>();

        public Task<LoginResponseDto> LoginWithFb(LoginWithFbRequestDto request)
            => _flurlClient.Request("api")
              .AppendPathSegment("auth")
              .AppendPathSegment("facebooklogin")
              .PostUrlEncodedAsync(new
              {
                  facebookToken = request.FacebookToken,
                  deviceTypeId = request.DeviceTypeId,
                  lat = request.Lat,
                  @long = request.Long,
              })
              .ReceiveJson<LoginResponseDto>();

        public Task<RegisterResponseDto> Register(RegisterRequestDto request)
            => _flurlClient.Request("api")
             .AppendPathSegment("auth")
             .AppendPathSegment("Register")
             .PostUrlEncodedAsync(request)
             .ReceiveJson<RegisterResponseDto>();
    }
}
