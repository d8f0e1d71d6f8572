/*
 * Document-library contract in which a stored document is addressed by item plus language code, so
 * download, delete, stored path and remote URL lookups all need both. DownloadDocument reports
 * progress and, optionally, its result through callbacks as well as its return value.
 * DeleteDocument returns a bool and calls back with an item and a string. The local queries page
 * stored documents and list their titles, and DocumentsWithCacheMatches checks a given list
 * against local storage.
 */
using System;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Services.Data;
using System.Threading.Tasks;
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Contracts.Repositories.Locals;

using Norrilin.Core.Repositories.Locals;
using Norrilin.Core.Repositories.Remotes;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Utilities;
using System.Net.Http;
using System.Collections.Generic;

namespace Norrilin.Core.Services.Documents
{
    public interface IDocumentsService : IBaseDataService<DocumentItemModel>
    {
        Task<BaseResponseModel<string>> DownloadDocument(DocumentItemModel item, string languageCode, Action<float> progressHandler = null, 
                                                         Action<BaseResponseModel<string>> completeHandler = null);
        Task<bool> DeleteDocument(DocumentItemModel item, string languageCode, Action<DocumentItemModel, string> completeHandler = null);
        string GetStoredDocumentPath(DocumentItemModel item, string languageCode);
        string GetStoredDocumentRemoteUrl(DocumentItemModel item, string languageCode);
        Task<IEnumerable<DocumentItemModel>> GetLocalDocuments(int page, int itemsPerPage, DocumentSearchDtoModel queryModel);
        Task<IEnumerable<string>> GetLocalDocumentsTitles();
        Task<IEnumerable<DocumentItemModel>> DocumentsWithCacheMatches(IEnumerable<DocumentItemModel> documents);
    }
}
