/*
 * Cart calls, each answering with a CartResponseDto, from which CartPageViewModel rebuilds its
 * whole cart. Add and Update take a product variant id and a count; Delete takes a row id.
 */
using System.Threading.Tasks;
using DalriRa.Services.Cart.DTOs;

namespace DalriRa.Services.Cart
{
    public interface ICartAPI
    {
        Task<CartResponseDto> Add(long productVariantId, int count);

        Task<CartResponseDto> ApplyDiscount(string code);

        Task<CartResponseDto> Delete(long id);

        Task<CartResponseDto> GetCart();

        Task<CartResponseDto> RemoveDiscount(string code);

        Task<CartResponseDto> SetUserEWardPointStatus(bool useRewardPoints);

        Task<CartResponseDto> Update(long productVariantId, int count);
    }
}
