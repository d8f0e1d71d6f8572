/*
 * Gives BaseDataService the authenticated repository and the product configurations action URL.
 * That URL supplies the filter options used to build product searches.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.Products
{
    public class ProductsSearchFiltersService : BaseDataService<ProductSearchFilterDTOModel>, IProductsSearchFiltersService
    {
        #region Constructors

        public ProductsSearchFiltersService(IBaseAuthenticatedRemoteRepository remoteRepository)
			: base(remoteRepository, "https://portal.example?module=website&language=en&controller=api-products&action=configurations", Constants.AppService.ApiKey)
		{
        }
        #endregion
    }
}
