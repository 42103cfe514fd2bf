/*
 * Collects every registration field in one mutable property bag. AuthenticationAPI.Register posts
 * the whole object, so each property name here is the form field name the server receives, and
 * renaming a property changes the request. The string fields are null until they are set.
 */
namespace DalriRa.Services.Authentication.DTOs
{
    public class RegisterRequestDto
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public string CityPath { get; set; }
        public string MailAddress { get; set; }
        public string Password { get; set; }
        public string PhoneNumber { get; set; }
        public string NewsletterCities { get; set; }
        public string VatNo { get; set; }
        public string District { get; set; }
        public string UserId { get; set; }
        public string DeviceTypeId { get; set; }
        public string Lat { get; set; }
        public string Long { get; set; }
        /// <summary>
        /// The bool flags are sent as form values and default to false unless they are set.
        /// </summary>
        public bool IstanbulNews { get; set; }
        public bool AnkaraNews { get; set; }
        public bool IzmirNews { get; set; }
        public bool BursaNews { get; set; }
        public bool AdanaNews { get; set; }
        public bool AntalyaNews { get; set; }
        public bool TatilNews { get; set; }
        public bool UrunNews { get; set; }
    }
}
