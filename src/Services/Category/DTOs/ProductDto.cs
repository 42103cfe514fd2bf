/*
 * Newtonsoft models for product lists, product details and variants. ProductDto is the lighter
 * shape returned by the category list and search calls; several of its members are typed object,
 * so they accept any JSON token. ProductDetailDto is the richer single-product shape, with string
 * members and a typed variant list. ProductVariantDto extends Prism's BindableBase, so every
 * setter raises PropertyChanged for UI bindings, and it adds an IsChecked flag that exists only on
 * the client. ProductRootDto and ProductDetailResponseDto wrap the product lists and offer
 * FromJson helpers that use the shared serializer settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Prism.Mvvm;
using DalriRa.Helpers;

namespace DalriRa.Services.Category.DTOs
{
    /// <summary>
    /// Members typed object take whatever token the server sends (object, array, value or null)
    /// without forcing a shape.
    /// </summary>
    public class ProductDto
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("deal_type")]
        public long DealType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("deal_text")]
        public object DealText { get; set; }

        [JsonProperty("header")]
        public string Header { get; set; }

        [JsonProperty("long_description")]
        public object LongDescription { get; set; }

        [JsonProperty("short_description")]
        public string ShortDescription { get; set; }

        [JsonProperty("requirements")]
        public object Requirements { get; set; }

        /// <summary>
        /// Decimal keeps prices exact rather than rounding them through binary floating point.
        /// </summary>
        [JsonProperty("price")]
        public decimal Price { get; set; }

        [JsonProperty("stock")]
        public long Stock { get; set; }

        [JsonProperty("order_count")]
        public long OrderCount { get; set; }

        [JsonProperty("order_count_message")]
        public object OrderCountMessage { get; set; }

        [JsonProperty("discount")]
        public long Discount { get; set; }

        [JsonProperty("start_date")]
        public string StartDate { get; set; }

        [JsonProperty("end_date")]
        public string EndDate { get; set; }

        [JsonProperty("expire_date")]
        public string ExpireDate { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        /// <summary>
        /// Coordinates stay strings here, while the map search response uses doubles; convert them
        /// before doing any arithmetic.
        /// </summary>
        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }

        [JsonProperty("place_info")]
        public object PlaceInfo { get; set; }

        [JsonProperty("is_call_center")]
        public bool IsCallCenter { get; set; }

        [JsonProperty("call_center_no")]
        public string CallCenterNo { get; set; }

        [JsonProperty("total_order_quantity")]
        public long TotalOrderQuantity { get; set; }

        /// <summary>
        /// Not created in a constructor, so it is null when the response omits image_urls.
        /// </summary>
        [JsonProperty("image_urls")]
        public List<string> ImageUrls { get; set; }

        /// <summary>
        /// Left untyped in the list shape; ProductDetailDto carries the typed variant list.
        /// </summary>
        [JsonProperty("product_variants")]
        public object ProductVariants { get; set; }

        [JsonProperty("manufacturer_id")]
        public long ManufacturerId { get; set; }
    }


    public class ProductDetailResponseDto
    {
        /// <summary>
        /// Not initialized, so it is null when the key is absent from the response.
        /// </summary>
        [JsonProperty("products")]
        public IList<ProductDetailDto> Products { get; set; }

        /// <summary>
        /// Parses raw JSON with the shared settings; the Flurl call in the API class does not go
        /// through this method.
        /// </summary>
        public static ProductDetailResponseDto FromJson(string json) 
            => JsonConvert.DeserializeObject<ProductDetailResponseDto>(json, JsonConverterHelper.Settings);

    }


    public class ProductDetailDto
    {
        /// <summary>
        /// Starts with an empty variant list so a product without variants still binds to an empty
        /// collection.
        /// </summary>
        public ProductDetailDto()
        {
            ProductVariants = new List<ProductVariantDto>();
        }
        
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("deal_type")]
        public long DealType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("deal_text")]
        public string DealText { get; set; }

        [JsonProperty("header")]
        public string Header { get; set; }

        [JsonProperty("long_description")]
        public string LongDescription { get; set; }

        [JsonProperty("short_description")]
        public string ShortDescription { get; set; }

        [JsonProperty("requirements")]
        public string Requirements { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        [JsonProperty("stock")]
        public long Stock { get; set; }

        [JsonProperty("order_count")]
        public long OrderCount { get; set; }

        [JsonProperty("order_count_message")]
        public string OrderCountMessage { get; set; }

        [JsonProperty("discount")]
        public long Discount { get; set; }

        [JsonProperty("start_date")]
        public string StartDate { get; set; }

        [JsonProperty("end_date")]
        public string EndDate { get; set; }

        [JsonProperty("expire_date")]
        public string ExpireDate { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }

        [JsonProperty("place_info")]
        public string PlaceInfo { get; set; }

        [JsonProperty("is_call_center")]
        public bool IsCallCenter { get; set; }

        [JsonProperty("call_center_no")]
        public string CallCenterNo { get; set; }

        [JsonProperty("is_call_now")]
        public bool IsCallNow { get; set; }

        [JsonProperty("call_now_number")]
        public string CallNowNumber { get; set; }

        [JsonProperty("is_redirect_url")]
        public bool IsRedirectUrl { get; set; }

        [JsonProperty("rediretct_url")]
        public string RedirectUrl { get; set; }

        [JsonProperty("total_order_quantity")]
        public long TotalOrderQuantity { get; set; }

        [JsonProperty("image_urls")]
        public List<string> ImageUrls { get; set; }

        /// <summary>
        /// Items are bindable, so changes to a variant's fields or its IsChecked flag reach views
        /// bound to this list.
        /// </summary>
        [JsonProperty("product_variants")]
        public IList<ProductVariantDto> ProductVariants { get; set; }

        [JsonProperty("manufacturer_id")]
        public long ManufacturerId { get; set; }
    }

    /// <summary>
    /// Backing fields plus SetProperty give change notifications; Newtonsoft fills the object
    /// through these same setters, so events also fire during deserialization, before anything is
    /// listening.
    /// </summary>
    public class ProductVariantDto : BindableBase
    {
        long id;
        string name;
        string _dealText;
        string _shortDescription;
        decimal _price;
        decimal _oldPrice;
        long _discount;
        long _stock;
        string _startDate;
        string _endDate;
        string _expireDate;
        string _status;
        string _allowedQuantities;
        bool _enableShipping;
        long _orderCount;


        [JsonProperty("id")]
        public long Id
        {
            get => id;
            // SetProperty assigns the field and raises PropertyChanged only when the new value
            // differs from the old one.
            set => SetProperty(ref id, value);
        }

        [JsonProperty("name")]
        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        [JsonProperty("deal_text")]
        public string DealText
        {
            get => _dealText;
            set => SetProperty(ref _dealText, value);
        }

        [JsonProperty("short_description")]
        public string ShortDescription
        {
            get => _shortDescription;
            set => SetProperty(ref _shortDescription, value);
        }

        [JsonProperty("price")]
        public decimal Price
        {
            get => _price; set => SetProperty(ref _price, value);

        }

        [JsonProperty("old_price")]
        public decimal OldPrice { get => _oldPrice; set => SetProperty(ref _oldPrice, value); }

        [JsonProperty("discount")]
        public long Discount { get => _discount; set => SetProperty(ref _discount, value); }

        [JsonProperty("stock")]
        public long Stock { get => _stock; set => SetProperty(ref _stock, value); }

        [JsonProperty("start_date")]
        public string StartDate { get => _startDate; set => SetProperty(ref _startDate, value); }

        [JsonProperty("end_date")]
        public string EndDate { get => _endDate; set => SetProperty(ref _endDate, value); }

        [JsonProperty("expire_date")]
        public string ExpireDate { get => _expireDate; set => SetProperty(ref _expireDate, value); }

        [JsonProperty("status")]
        public string Status { get => _status; set => SetProperty(ref _status, value); }

        [JsonProperty("allowed_quantities")]
        public string AllowedQuantities { get => _allowedQuantities; set => SetProperty(ref _allowedQuantities, value); }

        [JsonProperty("enable_shipping")]
        public bool EnableShipping { get => _enableShipping; set => SetProperty(ref _enableShipping, value); }

        [JsonProperty("order_count")]
        public long OrderCount { get => _orderCount; set => SetProperty(ref _orderCount, value); }
        
        /// <summary>
        /// Ignored by the serializer, so it is never read from or written to JSON and starts false
        /// on every deserialized variant.
        /// </summary>
        [JsonIgnore]
        public bool IsChecked { 
            get =>  _isChecked;
            set {
                // Setting the same value returns at once, without touching the field or raising
                // any notification.
                if (_isChecked == value) return;
                   SetProperty(ref _isChecked , value);
            }
        }

        private bool _isChecked;

    }

    /// <summary>
    /// Wrapper for product lists returned by the category and search calls.
    /// </summary>
    public class ProductRootDto
    {
        public ProductRootDto()
        {
            // Empty by default, so a response without a products key yields an empty list.
            Products = new List<ProductDto>();
        }

        [JsonProperty("products")]
        public IList<ProductDto> Products { get; set; }


        /// <summary>
        /// Parses raw JSON with the shared serializer settings.
        /// </summary>
        public static ProductRootDto FromJson(string json) => JsonConvert.DeserializeObject<ProductRootDto>(json, JsonConverterHelper.Settings);

    }
}
