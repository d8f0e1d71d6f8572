/*
 * Searches the product catalogue by criteria. GetItemListByCriterias posts the search model to the
 * search action URL through the authenticated repository and returns the matching product items
 * wrapped in BaseResponseModel.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Model.Products.Search;
using Norrilin.Core.Services.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Core.Services.Products
{
    public class ProductsDataService : BaseDataService<ProductItemModel>, IProductsDataService
    {
        #region Constructors

        public ProductsDataService(IBaseAuthenticatedRemoteRepository remoteRepository)
            : base(remoteRepository, "https://portal.example?module=website&language=en&controller=api-products&action=search", Constants.AppService.ApiKey)
        {
        }

        #endregion

        #region implementation of IProductsDataService

        /// <summary>
        /// The search model is the whole request body, and the cancellation token is passed through
        /// to the repository.
        /// </summary>
        public Task<BaseResponseModel<IEnumerable<ProductItemModel>>> GetItemListByCriterias(IProductSearchModel searchObject, int page, int limit, CancellationToken cancellationToken)
        {
            return RemoteRepository.PostAsync<IEnumerable<ProductItemModel>>(UrlApiList, cancellationToken, searchObject);
        }

        #endregion
    }
}
