/*
 * Declares the account calls as tasks. ChangePassword and ForgotPassword return a raw Newtonsoft
 * JObject, the others return typed DTOs, and Info takes a force flag that defaults to false.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using DalriRa.Services.Authentication.DTOs;

namespace DalriRa.Services.Authentication
{
    public interface IAuthenticationAPI
    {
        Task<JObject> ChangePassword(string newPassword);

        Task<JObject> ForgotPassword(ForgotPasswordRequestDto request);

        Task<InfoResponseDto> Info(bool force = false);

        Task<LoginResponseDto> Login(LoginRequestDto request);

        Task<LoginResponseDto> LoginWithFb(LoginWithFbRequestDto request);

        Task<RegisterResponseDto> Register(RegisterRequestDto request);
    }
}
