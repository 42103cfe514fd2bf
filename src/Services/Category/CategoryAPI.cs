/*
 * Wraps an injected Flurl client to call a remote JSON API whose routes all start with the "api"
 * segment, turning each response into the DTOs declared alongside it. Only the category navigation
 * call is cached: GetCategories checks a MonkeyCache file barrel keyed by its own method name and
 * falls back to GetCategoriesRemote when the entry has expired or the caller forces a refresh. The
 * other calls go to the network every time. Orders adds a bearer token read from Settings, and the
 * two search calls post url-encoded form bodies and read JSON replies.
 */
using Flurl.Http;
using Flurl.Http.Configuration;
using MonkeyCache.FileStore;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using DalriRa.Helpers;
using DalriRa.Services.Category.DTOs;

namespace DalriRa.Services.Category
{
    public class CategoryAPI : ICategoryAPI
    {
        /// <summary>
        /// Shared client; every request below starts from it, so its base address and serializer
        /// settings apply to all calls.
        /// </summary>
        readonly IFlurlClient _flurlClient;
        public CategoryAPI(IFlurlClient flurlClient)
        {
            _flurlClient = flurlClient;
        }

        /// <summary>
        /// Returns the cached categories while the entry stored under the method name is unexpired,
        /// unless force is set; otherwise it fetches them and caches them for one day.
        /// </summary>
        public async Task<CategoryResponseDto> GetCategories(bool force = false)
        {

            string key = nameof(GetCategories);
            // With force set the cache is skipped entirely, even when a valid entry exists.
            if (!force && !Barrel.Current.IsExpired(key))
            {
                return Barrel.Current.Get<CategoryResponseDto>(key);
            }
            else
            {
                // If the remote call throws, the exception propagates before Add runs, so nothing
                // is written to the cache.
                var categories = await GetCategoriesRemote().ConfigureAwait(false);
                // Stores the fresh response under the same key for one day; later calls within
                // that day return it from Barrel.
                Barrel.Current.Add(key: key, data: categories, expireIn: TimeSpan.FromDays(1));
                return categories;
            }
        }
        
        public Task<ProductDetailResponseDto> GetProductDetail(long id)
        {
            // Builds GET api/product/{id} and deserializes the body as ProductDetailResponseDto.
            return   _flurlClient.Request("api")
                .AppendPathSegment("product")
                .AppendPathSegment(id)
                .GetJsonAsync<ProductDetailResponseDto>();
        }


        public Task<ProductRootDto> GetProductsByCategoryId(int id)
        {   
             // Always asks for one fixed page (start=1, count=10). The fields list limits which
             // properties the server fills, so other ProductDto members keep their defaults.
             return   _flurlClient.Request("api")
                .AppendPathSegment("product")
                .AppendPathSegment("category")
                .AppendPathSegment(id)
                .SetQueryParam("start",1)
                .SetQueryParam("count",10)
                .SetQueryParam("fields","id,name,price,image_urls,header")

                .GetJsonAsync<ProductRootDto>();
        }



        public Task<OrderResponseDto> Orders()
        {
            // Settings.Token is read at call time, so each call uses whatever token is current.
            return
_flurlClient.Request("api")
   .WithOAuthBearerToken(Settings.Token)
                .AppendPathSegment("customer")
                .AppendPathSegment("orders")
                .GetJsonAsync<OrderResponseDto>();
        }

        public Task<SearchMapResponseDto> SearchMap(SearchMapRequestDto request)
        {
            // Form field names differ from the DTO: CatIds is sent as categoryIds, and values are
            // posted as they are stored in the request object.
            return  _flurlClient.Request("api")
                .AppendPathSegment("product")
                .AppendPathSegment("searchmap")
                                .PostUrlEncodedAsync(new
                {
                    query = request.Query,
                    minPrice = request.MinPrice,
                    categoryIds = request.CatIds,
                    maxPrice = request.MaxPrice,
                    longitude = request.Longitude,
                    latitude = request.Latitude,
                    distance = request.Distance,
                    zoomLevel = request.ZoomLevel
                })
                .ReceiveJson<SearchMapResponseDto>();
        } 

        /// <summary>
        /// cityId is sent as the storeIds form field; this endpoint pages from pageIndex 0, unlike
        /// the start=1 query above.
        /// </summary>
        public Task<ProductRootDto> SearchProduct(string searchText,int cityId = 0)
        {
            return _flurlClient.Request("api")
                .AppendPathSegment("product")
                .AppendPathSegment("search")
                .PostUrlEncodedAsync(new { storeIds = cityId, searchTerm = searchText, pageIndex = 0, pageSize = 10, fields = "id,name,price,image_urls" })
                .ReceiveJson<ProductRootDto>();
        }
        /// <summary>
        /// Uncached fetch used only by GetCategories when its cache entry is stale or a refresh is
        /// forced.
        /// </summary>
        Task<CategoryResponseDto> GetCategoriesRemote()
        {      
            return _flurlClient.Request("api")
                .AppendPathSegment("category")
                .AppendPathSegment("navigations")
                .GetJsonAsync<CategoryResponseDto>();
        }

         async Task BeforeCallAsync(HttpCall arg)
        {
            await arg.Request.Content.ReadAsStringAsync();
        }
    }
}
