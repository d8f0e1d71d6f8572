/*
 * Contract for the documents configuration: a one-item list holding the categories that the
 * documents and videos lists filter by.
 */
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.Documents
{
    public interface IDocumentsSearchFiltersService : IBaseDataService<DocumentsSearchFiltersDTOModel>
    {
    }
}
