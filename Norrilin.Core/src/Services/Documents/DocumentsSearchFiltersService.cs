/*
 * Gives BaseDataService the plain remote repository and the web site's documents configuration
 * URL, which supplies the categories of the documents and videos lists.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Utilities;

namespace Norrilin.Core.Services.Documents
{
    public class DocumentsSearchFiltersService : BaseDataService<DocumentsSearchFiltersDTOModel>, IDocumentsSearchFiltersService
    {
        #region Constructors

        public DocumentsSearchFiltersService(IBaseRemoteRepository remoteRepository)
            : base(remoteRepository, UrlConstant.DocumentsSearchFiltersList, Constants.AppService.ApiKey)
        {
        }

        #endregion
    }
}
