/*
 * Contract for the contact page's configuration: a one-item list holding its choices and offices.
 */
using Norrilin.Core.Model.Contacts;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.Contacts
{
    public interface IContactsConfigurationService : IBaseDataService<ContactsConfigurationsDTOModel>
    {
    }
}
