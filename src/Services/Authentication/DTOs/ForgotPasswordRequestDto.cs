/*
 * Carries the email for a forgot-password request, fixed at construction.
 */
namespace DalriRa.Services.Authentication.DTOs
{
    public class ForgotPasswordRequestDto
    {
        public ForgotPasswordRequestDto(string email)
        {
            this.Email = email;
        }

        public string Email { get; private set; }
    }
}
