/*
 * Contract for product document info. GetItemListForProduct takes a commercial product code and
 * the userQuickFDSCode string and returns a wrapped sequence of ProductDocumentsInfoDTO.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.Products
{
    public interface IProductsDocumentsDataService: IBaseDataService<ProductDocumentsInfoDTO>
    {
        Task<BaseResponseModel<IEnumerable<ProductDocumentsInfoDTO>>> GetItemListForProduct(string productComercialCode, string userQuickFDSCode, CancellationToken cancellationToken);
    }
}
