/*
 * Sends the contact page's message to the web site through the plain remote repository.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Contacts;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Utilities;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Core.Services.Contacts
{
    /// <summary>
    /// The submit URL also serves as the base's list URL.
    /// </summary>
    public class ContactsService : BaseDataService<List<object>>, IContactsService
    {
        #region Constructors

        public ContactsService(IBaseRemoteRepository remoteRepository)
            : base(remoteRepository, UrlConstant.ContactsSubmit, Constants.AppService.ApiKey)
        {
        }

        #endregion

        #region implementation of IContactsService

        /// <summary>
        /// Posts the message as JSON. The api_key parameter is added only by CreateUrl, which this
        /// call does not use, so it is not sent. The answer's data is read as a list of untyped
        /// items.
        /// </summary>
        public Task<BaseResponseModel<List<object>>> Submit(ContactsSubmitDTOModel submitObject, CancellationToken cancellationToken)
        {
            return RemoteRepository.PostAsync<List<object>>(UrlConstant.ContactsSubmit, cancellationToken, submitObject);
        }

        #endregion
    }
}
