/*
 * Newtonsoft models for the customer orders response. Each order line is linked to its product and
 * product variant by id and also carries those objects inline, reusing ProductDto and
 * ProductVariantDto. Collections start as empty lists so a missing key does not leave them null.
 * Timestamps and coupon expiry are kept as the raw strings sent by the server, with no date
 * parsing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalriRa.Services.Category.DTOs
{
    public class OrderResponseDto
    {
        public OrderResponseDto()
        {
            // Empty by default so a customer without orders yields an empty list.
            CustomerOrders = new List<CustomerOrderDto>();
        }

        [JsonProperty("customer_orders")]
        public List<CustomerOrderDto> CustomerOrders { get; set; }
    }

    public class CustomerOrderDto
    {
        public CustomerOrderDto()
        {
            // Empty by default so an order line without coupons can be iterated directly.
            OrderCoupons = new List<OrderCouponDto>();
        }

        [JsonProperty("order_coupons")]
        public List<OrderCouponDto> OrderCoupons { get; set; }

        [JsonProperty("order_id")]
        public long OrderId { get; set; }

        [JsonProperty("order_product_id")]
        public long OrderProductId { get; set; }

        [JsonProperty("customer_id")]
        public long CustomerId { get; set; }

        [JsonProperty("product_variant_id")]
        public long ProductVariantId { get; set; }

        /// <summary>
        /// Reuses the bindable variant type, so a variant shown from an order also raises change
        /// notifications.
        /// </summary>
        [JsonProperty("product_variant")]
        public ProductVariantDto ProductVariant { get; set; }

        [JsonProperty("product")]
        public ProductDto Product { get; set; }

        [JsonProperty("product_id")]
        public long ProductId { get; set; }

        /// <summary>
        /// Typed as object, so whatever JSON token arrives is kept as is without a fixed shape.
        /// </summary>
        [JsonProperty("attributes_xml")]
        public object AttributesXml { get; set; }

        [JsonProperty("customer_entered_price")]
        public long CustomerEnteredPrice { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        /// <summary>
        /// Kept as text; callers must parse it themselves if they need a date.
        /// </summary>
        [JsonProperty("created_on_utc")]
        public string CreatedOnUtc { get; set; }

        [JsonProperty("updated_on_utc")]
        public string UpdatedOnUtc { get; set; }
    }

    public class OrderCouponDto
    {
        /// <summary>
        /// These keys are matched in PascalCase, unlike the snake_case keys used elsewhere in this
        /// response.
        /// </summary>
        [JsonProperty("CouponCode")]
        public string CouponCode { get; set; }

        [JsonProperty("CouponStatusId")]
        public long CouponStatusId { get; set; }

        [JsonProperty("CouponStatusName")]
        public string CouponStatusName { get; set; }

        [JsonProperty("expire_date")]
        public string ExpireDate { get; set; }
    }



}
