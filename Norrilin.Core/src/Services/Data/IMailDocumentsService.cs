/*
 * Document-mailing contract. SendMail takes the cancellation token first, then the
 * DocumentSendMailDtoModel, and returns a wrapped List<object>.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Documents;

namespace Norrilin.Core.Services.Data
{
    public interface IMailDocumentsService : IBaseDataService<DocumentSendMailDtoModel>
    {
        Task<BaseResponseModel<List<object>>> SendMail(CancellationToken cancellationToken, DocumentSendMailDtoModel requestModel);
    }
}
