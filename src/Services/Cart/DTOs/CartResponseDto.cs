/*
 * Models the shopping-cart reply and converts it into the app's CartModel. The JSON maps onto
 * ShoppingCartDto, which nests the order totals, the discount box, and one ShoppingCartItemDto per
 * cart line carrying its product and variant. ToModel flattens this tree for the UI. It copies the
 * cart flags and totals across, builds a reward-points sentence from the points total, and turns
 * each line into a ShoppingCartItemModel with a computed line total. Order totals stay as the
 * strings the server sent, while each item's total is multiplied from quantity and variant price.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalriRa.Models;
using DalriRa.Services.Category.DTOs;

namespace DalriRa.Services.Cart.DTOs
{
    public class CartResponseDto
    {
        [JsonProperty("shopping_cart")]
        public ShoppingCartDto ShoppingCart { get; set; }

        /// <summary>
        /// Returns null for a null reply. A non-null reply must carry ShoppingCart,
        /// DiscountBoxModel and OrderTotal, and each item must have Product, its ImageUrls and
        /// ProductVariant. These are dereferenced without checks, so a missing one throws.
        /// </summary>
        public static CartModel ToModel(CartResponseDto cart)
        {
            if (cart != null)
                return new CartModel
                {
                    CustomerHasRewardpoints = cart.ShoppingCart.CustomerHasRewardpoints,
                    CustomerRewardpointsTotal = cart.ShoppingCart.CustomerRewardpointsTotal,
                    CustomerRewardpointsTotalText = $"{cart.ShoppingCart.CustomerRewardpointsTotal} TL'lik bonusumu kullanmak istiyorum",
                    DiscountCurrentcode = cart.ShoppingCart.DiscountBoxModel.DiscountCurrentcode,
                    DiscountIsApplied = cart.ShoppingCart.DiscountBoxModel.DiscountIsapplied,
                    DiscountMessage = cart.ShoppingCart.DiscountBoxModel.DiscountMessage,
                    OrderTotal = cart.ShoppingCart.OrderTotal.OrderTotal,
                    OrderTotalDiscount = cart.ShoppingCart.OrderTotal.OrderTotalDiscount,
                    RedeemedRewardpointAmount = cart.ShoppingCart.OrderTotal.RedeemedRewardpointAmount,
                    SubTotal = cart.ShoppingCart.OrderTotal.SubTotal,
                    SubTotalDiscount = cart.ShoppingCart.OrderTotal.SubTotalDiscount,
                    UserRewardpointsDuringcheckout = cart.ShoppingCart.UserRewardpointsDuringcheckout,
                    ShoppingCartItems = new ObservableCollection<ShoppingCartItemModel>(cart.ShoppingCart.ShoppingCartItems.Select(s => new ShoppingCartItemModel
                    {
                        DealText = s.ProductVariant?.DealText?.Replace("\r\n", "<br/>"),
                        Id = s.Id,
                        Image = s.Product?.ImageUrls.FirstOrDefault(),
                        Name = s.ProductVariant?.Name,
                        ProductId = s.Product.Id,
                        ProductVariantId = s.ProductVariantId,
                        Quantity = s.Quantity,
                        Price = s.ProductVariant.Price,
                        TotalPrice = s.Quantity * s.ProductVariant.Price
                    }).ToList())
                };
            else
                return null;
        }

    }

    public class ShoppingCartDto
    {
        public ShoppingCartDto()
        {
            // Pre-creating the item list and discount box keeps them non-null when the reply omits
            // them. OrderTotal has no default and stays null in that case.
            this.ShoppingCartItems = new List<ShoppingCartItemDto>();
            this.DiscountBoxModel = new DiscountBoxModelDto();
        }

        [JsonProperty("customer_has_rewardpoints")]
        public bool CustomerHasRewardpoints { get; set; }

        [JsonProperty("user_rewardpoints_duringcheckout")]
        public bool UserRewardpointsDuringcheckout { get; set; }

        [JsonProperty("customer_rewardpoints_total")]
        public decimal CustomerRewardpointsTotal { get; set; }

        [JsonProperty("shopping_cart_items")]
        public List<ShoppingCartItemDto> ShoppingCartItems { get; set; }

        [JsonProperty("shopping_cart_warnings")]
        public object[] ShoppingCartWarnings { get; set; }

        [JsonProperty("order_totals")]
        public OrderTotalsDto OrderTotal { get; set; }

        [JsonProperty("discount_box_model")]
        public DiscountBoxModelDto DiscountBoxModel { get; set; }
    }

    public class DiscountBoxModelDto
    {
        [JsonProperty("discount_message")]
        public string DiscountMessage { get; set; }

        [JsonProperty("discount_currentcode")]
        public string DiscountCurrentcode { get; set; }

        [JsonProperty("discount_isapplied")]
        public bool DiscountIsapplied { get; set; }
    }

    public class OrderTotalsDto
    {
        /// <summary>
        /// Totals arrive as preformatted strings and pass to the model unchanged.
        /// </summary>
        [JsonProperty("sub_total")]
        public string SubTotal { get; set; }

        [JsonProperty("sub_total_discount")]
        public string SubTotalDiscount { get; set; }

        [JsonProperty("redeemed_rewardpoint_amount")]
        public string RedeemedRewardpointAmount { get; set; }

        [JsonProperty("order_total_discount")]
        public string OrderTotalDiscount { get; set; }

        [JsonProperty("order_total")]
        public string OrderTotal { get; set; }

        [JsonProperty("require_shipping")]
        public bool RequireShipping { get; set; }

        [JsonProperty("allow_remove_subtotal_discount")]
        public bool AllowRemoveSubtotalDiscount { get; set; }

        [JsonProperty("allow_remove_ordertotal_discount")]
        public bool AllowRemoveOrdertotalDiscount { get; set; }
    }

    public class ShoppingCartItemDto
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("customer_id")]
        public long CustomerId { get; set; }

        [JsonProperty("product_variant_id")]
        public long ProductVariantId { get; set; }

        [JsonProperty("product_variant")]
        public ProductVariantDto ProductVariant { get; set; }

        [JsonProperty("product")]
        public ProductDto Product { get; set; }

        [JsonProperty("product_id")]
        public long ProductId { get; set; }

        [JsonProperty("attributes_xml")]
        public object AttributesXml { get; set; }

        [JsonProperty("customer_entered_price")]
        public long CustomerEnteredPrice { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("created_on_utc")]
        public DateTimeOffset CreatedOnUtc { get; set; }

        [JsonProperty("updated_on_utc")]
        public DateTimeOffset UpdatedOnUtc { get; set; }
    }
}
