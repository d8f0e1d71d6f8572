/*
 * Asks the customer portal to mail a document to the signed-in user, through the authenticated
 * repository.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Utilities;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Core.Services.Data
{
    public class MailDocumentsService : BaseDataService<DocumentSendMailDtoModel>, IMailDocumentsService
    {
        #region Constructors

        public MailDocumentsService(IBaseAuthenticatedRemoteRepository remoteRepository)
            : base(remoteRepository, UrlConstant.SendDocument, Constants.AppService.ApiKey)
        {
        }

        #endregion

        #region implementation of IMailDocumentsService

        /// <summary>
        /// The answer's message is shown to the user on success too.
        /// </summary>
        public Task<BaseResponseModel<List<object>>> SendMail(CancellationToken cancellationToken, DocumentSendMailDtoModel requestModel)
        {
            return RemoteRepository.PostAsync<List<object>>(UrlConstant.SendDocument, cancellationToken, requestModel);
        }

        #endregion
    }
}
