/*
 * Catalogue, order and search calls as tasks of response DTOs. GetCategories takes a force flag,
 * SearchProduct takes a cityId that defaults to 0, and SearchMap takes a request DTO.
 */
using System.Threading.Tasks;
using DalriRa.Services.Category.DTOs;

namespace DalriRa.Services.Category
{
    public interface ICategoryAPI
    {
        Task<CategoryResponseDto> GetCategories(bool force = false);

        Task<ProductDetailResponseDto> GetProductDetail(long id);

        Task<ProductRootDto> GetProductsByCategoryId(int id);

        Task<OrderResponseDto> Orders();

        Task<SearchMapResponseDto> SearchMap(SearchMapRequestDto request);

        Task<ProductRootDto> SearchProduct(string searchText, int cityId = 0);
    }
}
