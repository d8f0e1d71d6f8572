/*
 * Sends thermal calculation requests to the portal through the authenticated repository.
 * GetCalculation posts the search object to the calculate action URL held in UrlApiList. GetPdf
 * posts the same object to the pdf action, so a result and its PDF export come from the same
 * input. Both pass the cancellation token on to the repository.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.ThermalCalculator;
using Norrilin.Core.Services.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Core.Services.ThermalCalculator
{
    public class ThermalCalculatorSearchService : BaseDataService<string>, IThermalCalculatorSearchService
    {
        #region Constructors

        public ThermalCalculatorSearchService(IBaseAuthenticatedRemoteRepository remoteRepository)
            : base(remoteRepository, "https://portal.example?module=website&language=en&controller=api-thermal-calculator&action=calculate", Constants.AppService.ApiKey)
        {
            
        }

        #endregion

        #region implementation of IThermalCalculatorSearchService

        /// <summary>
        /// Posts searchObject as the body and reads the reply as a list of strings wrapped in
        /// BaseResponseModel.
        /// </summary>
        public Task<BaseResponseModel<IEnumerable<string>>> GetCalculation(TCSearchDTOModel searchObject, int page, int limit, CancellationToken cancellationToken)
        {
            return RemoteRepository.PostAsync<IEnumerable<string>>(UrlApiList, cancellationToken, searchObject);
        }

        /// <summary>
        /// Uses a fixed URL instead of UrlApiList and reads the reply as TCPdfResponseDTOModel
        /// items.
        /// </summary>
        public Task<BaseResponseModel<IEnumerable<TCPdfResponseDTOModel>>> GetPdf(TCSearchDTOModel searchObject, int page, int limit, CancellationToken cancellationToken)
        {
            return RemoteRepository.PostAsync<IEnumerable<TCPdfResponseDTOModel>>("https://portal.example?module=website&language=en&controller=api-thermal-calculator&action=pdf", cancellationToken, searchObject);
        }

        #endregion
    }
}
