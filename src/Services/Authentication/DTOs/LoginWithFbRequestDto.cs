/*
 * Holds the Facebook token, device type and coordinates for a Facebook login, all fixed at
 * construction; LoginWithFb sends Long as the form field long.
 */
namespace DalriRa.Services.Authentication.DTOs
{
    public class LoginWithFbRequestDto
    {
        public LoginWithFbRequestDto(string facebookToken, string deviceTypeId, string lat, string longt)
        {
            FacebookToken = facebookToken;
            DeviceTypeId = deviceTypeId;
            Lat = lat;
            this.Long = longt;
        }

        public string FacebookToken { get; private set; }

        public string DeviceTypeId { get; private set; }

        public string Lat { get; private set; }

        public string Long { get; private set; }
    }
}
