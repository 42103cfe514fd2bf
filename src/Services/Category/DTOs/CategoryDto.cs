/*
 * Newtonsoft models for the category navigation response. The root holds one navigation entry per
 * city, and each entry holds a category tree in which CategoryDto nests itself through
 * ChildCategories. The constructors create empty lists, so a key missing from the JSON leaves an
 * empty list rather than null. FromJson deserializes with the shared JsonConverterHelper settings;
 * it is a separate path from the Flurl calls, which use the client's own serializer.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DalriRa.Helpers;

namespace DalriRa.Services.Category.DTOs
{
    public class CategoryResponseDto
    {
        [JsonProperty("navigations")]
        public IList<NavigationDto> Navigations { get; set; }
        /// <summary>
        /// Parses a raw JSON string with the project-wide serializer settings; returns null for the
        /// JSON literal null.
        /// </summary>
        public static CategoryResponseDto FromJson(string json) => JsonConvert.DeserializeObject<CategoryResponseDto>(json, JsonConverterHelper.Settings);
    }

    public class NavigationDto
    {
        /// <summary>
        /// Starts with an empty list so a navigation without categories can be iterated without
        /// null checks.
        /// </summary>
        public NavigationDto()
        {
            Categories = new List<CategoryDto>();
        }

        [JsonProperty("categories")]
        public List<CategoryDto> Categories { get; set; }

        [JsonProperty("city_name")]
        public string CityName { get; set; }

        [JsonProperty("cityId")]
        public int CityId { get; set; }

        [JsonProperty("plate_code")]
        public string PlateCode { get; set; }

    }

    public class CategoryDto
    {
        public CategoryDto()
        {
            // Leaf categories usually arrive without children; the empty list keeps the recursive
            // tree walkable all the way down.
            ChildCategories = new List<CategoryDto>();
        }

        [JsonProperty("color_code")]       
        public string Color { get; set; }

        [JsonProperty("id")]       
        public int Id { get; set; }

        [JsonProperty("name")]       
        public string Name { get; set; }

        [JsonProperty("se_name")]       
        public string SeName { get; set; }

        [JsonProperty("parent_id")]       
        public int ParentId { get; set; }

        [JsonProperty("is_root_city_category")]       
        public bool IsRootCityCategory { get; set; }

        [JsonProperty("has_child_category")]       
        public bool HasChildCategory { get; set; }

        [JsonProperty("product_count")]       
        public int ProductCount { get; set; }

        [JsonProperty("icon_path")]       
        public string IconPath { get; set; }

        [JsonProperty("related_city_category_id")]       
        public int RelatedCityCategoryId { get; set; }

        /// <summary>
        /// Recursive: each child is a full CategoryDto with its own ChildCategories.
        /// </summary>
        [JsonProperty("child_categories")]       
        public List<CategoryDto> ChildCategories { get; set; }
    }
} 
