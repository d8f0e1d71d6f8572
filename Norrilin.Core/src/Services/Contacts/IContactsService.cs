/*
 * Contact-request contract that inherits the generic list, detail and download calls typed to
 * List<object>. It adds Submit, which takes a ContactsSubmitDTOModel and a cancellation token.
 */
using System.Collections.Generic;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Contacts;
using Norrilin.Core.Services.Data;
using System.Threading.Tasks;
using Norrilin.Core.Services;
using System.Net.Http;
using System.Threading;

namespace Norrilin.Core.Services.Contacts
{
    public interface IContactsService : IBaseDataService<List<object>>
    {
        Task<BaseResponseModel<List<object>>> Submit(ContactsSubmitDTOModel submitObject, CancellationToken cancellationToken);
    }
}
