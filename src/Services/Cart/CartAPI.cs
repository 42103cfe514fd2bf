/*
 * Wraps the shopping-cart endpoints under api/shoppingcart over one injected Flurl client, and
 * every call sends the stored bearer token. Each operation puts its arguments into the URL path,
 * sends a request with no body, and reads back the whole cart as a CartResponseDto. Callers can
 * therefore refresh their view from the reply of any mutating call without fetching the cart
 * again.
 */
using Flurl.Http;
using System.Threading.Tasks;
using DalriRa.Helpers;
using DalriRa.Services.Cart.DTOs;

namespace DalriRa.Services.Cart
{
    public class CartAPI : ICartAPI
    {
        private readonly IFlurlClient _flurlClient;

        public CartAPI(IFlurlClient flurlClient)
        {
            _flurlClient = flurlClient;
        }

        /// <summary>
        /// Path segments follow argument order. For example, variant 42 with count 3 posts to
        /// api/shoppingcart/Add/42/3.
        /// </summary>
        public Task<CartResponseDto> Add(long productVariantId, int count)
             => _flurlClient.Request("api")
              .WithOAuthBearerToken(Settings.Token)
              .AppendPathSegment("shoppingcart")
              .AppendPathSegment("Add")
              .AppendPathSegment(productVariantId)
              .AppendPathSegment(count)
              .PostJsonAsync(null).ReceiveJson<CartResponseDto>();

        /// <summary>
        /// The code travels in the path, not the body, so the server reads it from the URL.
        /// </summary>
        public Task<CartResponseDto> ApplyDiscount(string code)
             => _flurlClient.Request("api")
             .WithOAuthBearerToken(Settings.Token)
             .AppendPathSegment("shoppingcart")
             .AppendPathSegment("ApplyDiscount")
             .AppendPathSegment(code)
             .PostJsonAsync(null).ReceiveJson<CartResponseDto>();

        /// <summary>
        /// Removal is an HTTP POST to a Delete path, not an HTTP DELETE request.
        /// </summary>
        public Task<CartResponseDto> Delete(long id)
            => _flurlClient.Request("api")
             .WithOAuthBearerToken(Settings.Token)
             .AppendPathSegment("shoppingcart")
             .AppendPathSegment("Delete")
             .AppendPathSegment(id)
             .PostAsync(null).ReceiveJson<CartResponseDto>();

        public Task<CartResponseDto> GetCart()
            => _flurlClient.Request("api")
            .WithOAuthBearerToken(Settings.Token)
            .AppendPathSegment("shoppingcart")
            .GetJsonAsync<CartResponseDto>();

        public Task<CartResponseDto> RemoveDiscount(string code)
            => _flurlClient.Request("api")
             .WithOAuthBearerToken(Settings.Token)
             .AppendPathSegment("shoppingcart")
             .AppendPathSegment("RemoveDiscount")
             .AppendPathSegment(code)
             .PostJsonAsync(null).ReceiveJson<CartResponseDto>();

        /// <summary>
        /// The bool becomes a segment through its string form, so true posts to
        /// .../SetUserEWardPointStatus/True.
        /// </summary>
        public Task<CartResponseDto> SetUserEWardPointStatus(bool useRewardPoints)
            => _flurlClient.Request("api")
             .WithOAuthBearerToken(Settings.Token)
             .AppendPathSegment("shoppingcart")
             .AppendPathSegment("SetUserEWardPointStatus")
             .AppendPathSegment(useRewardPoints)
             .PostJsonAsync(null).ReceiveJson<CartResponseDto>();

        /// <summary>
        /// Same path shape as Add, but it sends the variant's new count.
        /// </summary>
        public Task<CartResponseDto> Update(long productVariantId, int count)
           => _flurlClient.Request("api")
            .WithOAuthBearerToken(Settings.Token)
            .AppendPathSegment("shoppingcart")
            .AppendPathSegment("Update")
            .AppendPathSegment(productVariantId)
            .AppendPathSegment(count)
            .PostJsonAsync(null).ReceiveJson<CartResponseDto>();
    }
}
