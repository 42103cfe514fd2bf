/*
 * Request and response shapes for the map-based product search. The request is built once through
 * its constructor, with defaults for the optional filters, and its private setters keep it fixed
 * afterward. The API class copies these values into form fields. The response holds the matching
 * products and a coordinate pair, and creates an empty product list so a missing key does not
 * leave it null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalriRa.Services.Category.DTOs
{
	public class SearchMapRequestDto
	{
		/// <summary>
		/// Only the location and zoom level are required; the other filters fall back to the
		/// defaults listed when omitted.
		/// </summary>
		public SearchMapRequestDto(
			double latitude,
			double longitude,
			string zoomLevel,
			int distance = 3,
			string catIds = "",
			decimal? maxPrice = 999999999,
			decimal? minPrice = 0,
			string query = ""
		)
		{
			Longitude = longitude;
			Latitude = latitude;
			Distance = distance;
			// Category ids travel as a single string, not a list; it is posted as the categoryIds
			// form field.
			CatIds = catIds;
			MaxPrice = maxPrice;
			MinPrice = minPrice;
			Query = query;
			ZoomLevel = zoomLevel;
		}

		public double Longitude { get; private set; }
		public double Latitude { get; private set; }
		public int Distance { get; private set; }
		public string CatIds { get; private set; }
		public decimal? MaxPrice { get; private set; }
		public decimal? MinPrice { get; private set; }
		public string Query { get; private set; }
		public string ZoomLevel { get; private set; }
	}

	public class SearchMapResponseDto
	{
		public SearchMapResponseDto()
		{
			MapProducts = new List<MapProductDto>();
		}

		[JsonProperty ("map_products")]
		public IList<MapProductDto> MapProducts { get; set; }

		/// <summary>
		/// These keys are capitalized in the JSON, unlike map_products.
		/// </summary>
		[JsonProperty ("Latitude")]
		public double Latitude { get; set; }

		[JsonProperty ("Longitude")]
		public double Longitude { get; set; }

		/// <summary>
		/// Parses raw JSON with the shared serializer settings.
		/// </summary>
		public static SearchMapResponseDto FromJson(string json) => JsonConvert.DeserializeObject<SearchMapResponseDto>(json, DalriRa.Helpers.JsonConverterHelper.Settings);
	}
}
