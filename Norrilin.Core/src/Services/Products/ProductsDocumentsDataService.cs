/*
 * Fetches the document information for a single product from the proxy service. It uses the plain
 * remote repository and the PDF API key instead of the standard key.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Products;
using Norrilin.Core.Services.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Core.Services.Products
{
    public class ProductsDocumentsDataService : BaseDataService<ProductDocumentsInfoDTO>, IProductsDocumentsDataService
    {
        #region Constructors

        public ProductsDocumentsDataService(IBaseRemoteRepository remoteRepository)
            : base(remoteRepository, "https://portal.example/quickfds_proxy_service/index.php", Constants.AppService.ApiPdfKey)
        {

        }

        #endregion

        #region implementation of IProductsDocumentsDataService

        /// <summary>
        /// Both codes go into the query string, and the body is null. For example, "P1" and "U9"
        /// give ".../index.php?product_id=P1&amp;user_id=U9"; the values are added as given,
        /// without encoding.
        /// </summary>
        public Task<BaseResponseModel<IEnumerable<ProductDocumentsInfoDTO>>> GetItemListForProduct(string productComercialCode, string userQuickFDSCode, CancellationToken cancellationToken)
        {
            return RemoteRepository.PostAsync<IEnumerable<ProductDocumentsInfoDTO>>(UrlApiList + $"?product_id={productComercialCode}&user_id={userQuickFDSCode}", cancellationToken,null);
        }

        #endregion
    }
}
