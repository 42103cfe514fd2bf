/*
 * Models a product record that carries location data: ids and names of its CRM category and parent
 * category, price, distance, coordinates, an image URL and an icon path.
 */
using Newtonsoft.Json;

namespace DalriRa.Services.Category.DTOs
{
    public class MapProductDto
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("crm_categoryId")]
        public long CrmCategoryId { get; set; }

        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        [JsonProperty("crm_category_name")]
        public string CrmCategoryName { get; set; }

        [JsonProperty("distance")]
        public double Distance { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        /// <summary>
        /// The parent category id is a string, unlike CrmCategoryId, so comparing the two needs a
        /// conversion.
        /// </summary>
        [JsonProperty("parent_crm_categoryId")]
        public string ParentCrmCategoryId { get; set; }

        [JsonProperty("parent_crm_category_name")]
        public string ParentCrmCategoryName { get; set; }

        /// <summary>
        /// Typed object, so any JSON value, including null, deserializes here.
        /// </summary>
        [JsonProperty("url")]
        public object Url { get; set; }

        /// <summary>
        /// The coordinates arrive as strings and must be parsed before they can be used as numbers.
        /// </summary>
        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }

        [JsonProperty("icon_path")]
        public string IconPath { get; set; }
    }
}
