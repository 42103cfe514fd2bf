/*
 * Exposes one client per API group; CartPageViewModel reaches the cart calls through it.
 */
using DalriRa.Services.Authentication;
using DalriRa.Services.Cart;
using DalriRa.Services.Category;

namespace DalriRa.Services.Common
{
    public interface IRestPoolService
    {
        IAuthenticationAPI AuthenticationAPI { get; }

        ICategoryAPI CategoryAPI { get; }

        ICartAPI CartAPI { get; }
    }
}
