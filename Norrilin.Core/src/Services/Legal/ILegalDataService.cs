/*
 * Contract for the legal texts, read through the inherited list call.
 */
using Norrilin.Core.Model.Legal;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.Legal
{
    public interface ILegalDataService : IBaseDataService<LegalItemModel>
    {
    }
}
