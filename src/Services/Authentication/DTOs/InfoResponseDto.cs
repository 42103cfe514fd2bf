/*
 * Models the customer-info reply as a list of customer records, with Json.NET attributes mapping
 * the snake_case keys onto properties.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DalriRa.Services.Authentication.DTOs
{
    public class InfoResponseDto
    {
        public InfoResponseDto()
        {
            // An absent key leaves this as an empty list rather than null.
            this.Customers = new List<CustomerDto>();
        }
        /// <summary>
        /// This property has no JsonProperty attribute, so Json.NET binds it by its property name
        /// and ignores case.
        /// </summary>
        public List<CustomerDto> Customers { get; set; }

    }

    public class CustomerDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("birthdate")]
        public string Birthdate { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Several fields are typed object, so any JSON value, including null, numbers or strings,
        /// deserializes without error.
        /// </summary>
        [JsonProperty("password")]
        public object Password { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("town")]
        public object Town { get; set; }

        [JsonProperty("district")]
        public object District { get; set; }

        [JsonProperty("education")]
        public string Education { get; set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }

        [JsonProperty("want_mail")]
        public object WantMail { get; set; }

        /// <summary>
        /// Builds the display name. For example, first name X and last name Y give "X Y"; a null
        /// part leaves only the space.
        /// </summary>
        public override string ToString() => $"{FirstName} {LastName}";
    }
}
