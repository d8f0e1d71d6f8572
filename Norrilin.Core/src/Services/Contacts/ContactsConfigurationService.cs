/*
 * Gives BaseDataService the plain remote repository and the web site's contact configuration URL,
 * which supplies the contact page's choices and offices.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Contacts;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Utilities;

namespace Norrilin.Core.Services.Contacts
{
    public class ContactsConfigurationService : BaseDataService<ContactsConfigurationsDTOModel>, IContactsConfigurationService
    {
        #region Constructors

        public ContactsConfigurationService(IBaseRemoteRepository remoteRepository)
            : base(remoteRepository, UrlConstant.ContactsConfigurationsList, Constants.AppService.ApiKey)
        {
        }

        #endregion
    }
}
