/*
 * Gives BaseDataService the mock repository and the relative path "Api/legals_list.json", instead
 * of a remote URL.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Legal;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Utilities;

namespace Norrilin.Core.Services.Legal
{
    public class LegalDataService : BaseDataService<LegalItemModel>, ILegalDataService
    {
        #region Constructors

        public LegalDataService(IBaseMockRemoteRepository remoteRepository) 
            : base(remoteRepository, UrlConstant.LegalsList, Constants.AppService.ApiKey)
        {
        }
        #endregion
    }
}
