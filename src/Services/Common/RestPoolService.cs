/*
 * Keeps the three API clients passed to its constructor and returns them through read-only
 * properties without creating any itself; a null argument is stored and returned as null.
 */
using DalriRa.Services.Authentication;
using DalriRa.Services.Cart;
using DalriRa.Services.Category;

namespace DalriRa.Services.Common
{
    /// <summary>
    /// Hands the view models the three REST clients.
    /// </summary>
    public class RestPoolService : IRestPoolService
    {
        /// <summary>
        /// Set once here; the properties have no setters, so the clients cannot be swapped later.
        /// </summary>
        public RestPoolService(IAuthenticationAPI authenticationAPI, ICategoryAPI categoryAPI, ICartAPI cartAPI)
        {
            AuthenticationAPI = authenticationAPI;
            CategoryAPI = categoryAPI;
            CartAPI = cartAPI;
        }

        public IAuthenticationAPI AuthenticationAPI { get; }

        public ICategoryAPI CategoryAPI { get; }

        public ICartAPI CartAPI { get; }
    }
}
