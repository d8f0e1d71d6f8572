/*
 * Product-search contract. Beyond the inherited calls, GetItemListByCriterias takes any
 * IProductSearchModel plus page and limit and returns a wrapped sequence of ProductItemModel.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Model.Products.Search;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.Products
{
    public interface IProductsDataService: IBaseDataService<ProductItemModel>
    {
        Task<BaseResponseModel<IEnumerable<ProductItemModel>>> GetItemListByCriterias(IProductSearchModel searchObject, int page, int limit, CancellationToken cancellationToken);
    }
}
