/*
 * Holds the fields for an email login, set once in the constructor; AuthenticationAPI.Login copies
 * each one into a form field.
 */
namespace DalriRa.Services.Authentication.DTOs
{
    public class LoginRequestDto
    {
        /// <summary>
        /// All values are strings, including the coordinates and the device type id; longt is
        /// stored in LongT.
        /// </summary>
        public LoginRequestDto(string email, string password, string userId, string deviceTypeId, string lat, string longt)
        {
            Email = email;
            Password = password;
            UserId = userId;
            DeviceTypeId = deviceTypeId;
            Lat = lat;
            LongT = longt;
        }

        public string Email { get; private set; }

        public string Password { get; private set; }

        public string UserId { get; private set; }

        public string DeviceTypeId { get; private set; }

        public string Lat { get; private set; }

        public string LongT { get; private set; }
    }
}
