/*
 * Registration reply, with the same fields as a login reply: token, customer GUID, expiry and
 * errors.
 */
namespace DalriRa.Services.Authentication.DTOs
{
    public class RegisterResponseDto : LoginResponseDto
    {

    }
}
