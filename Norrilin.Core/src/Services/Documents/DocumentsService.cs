/*
 * Lists the documents from the server and keeps the downloaded ones on the device: each chosen
 * language's PDF is written through IFileService and recorded as one of the document's LocalPdfs,
 * stored with it in SQLite. A document stays one stored row whatever the number of its languages;
 * removing its last language removes the row.
 */
using Norrilin.Core.Contracts.Repositories.Locals;
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Model.Documents;
using Norrilin.Core.Services.Data;
using Norrilin.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Norrilin.Core.Utility.Enums;

namespace Norrilin.Core.Services.Documents
{
    public class DocumentsService : BaseDataService<DocumentItemModel>, IDocumentsService
    {
        /// <summary>
        /// Local PDFs live here as "{Id}_{languageCode}.pdf", apart from the base class's Downloads
        /// folder.
        /// </summary>
        private const string DocumentsFolder = "Documents";

        private readonly IBaseLocalRepository<DocumentItemModel, Guid> _documentsRepository;
        /// <summary>
        /// Used directly only to delete one file row, since the documents repository is typed to
        /// DocumentItemModel.
        /// </summary>
        private readonly IAppSQLiteConnection _sqliteConnection;

        public DocumentsService(IBaseAuthenticatedRemoteRepository remoteRepository,
                                IBaseLocalRepository<DocumentItemModel, Guid> documentsRepository,
                                IAppSQLiteConnection sqliteConnection)
            : base(remoteRepository, UrlConstant.DocumentList, Constants.AppService.ApiKey)
        {
            _documentsRepository = documentsRepository;
            _sqliteConnection = sqliteConnection;
        }

        public async Task<BaseResponseModel<string>> DownloadDocument(DocumentItemModel item, string languageCode, Action<float> progressHandler = null,
                                                                      Action<BaseResponseModel<string>> completeHandler = null)
        {
            var response = new BaseResponseModel<string>();
            // The server's list is searched first and the stored list second, so a document known
            // only from the device can still be fetched again.
            var pdf = FindPdf(item.Pdfs, languageCode) ?? FindPdf(item.LocalPdfs, languageCode);
            // Null data means the repository met a failed status or an exception.
            var data = pdf == null ? null : await RemoteRepository.DownloadFile(pdf.Url, progressHandler);
            if (pdf == null)
            {
                response.ErrorMessage = "This document has no file in the chosen language.";
            }
            else if (data == null)
            {
                response.ErrorMessage = "The document could not be downloaded. Please try again later.";
            }
            else
            {
                // File first, then the record, then the save. For item Id 12 and "en", the file is
                // "12_en.pdf".
                FileService.Current.WriteFile(data, DocumentsFolder, FileName(item, languageCode));
                // A new record copying the found PDF's code, language and URL, not the found
                // object itself.
                item.AddLocalPdf(new DocumentItemFileModel { LanguageCode = pdf.LanguageCode, Language = pdf.Language, Url = pdf.Url });
                await _documentsRepository.InsertOrUpdateWithChildrenAsync(item);
                response.IsSuccess = true;
                // The path comes from GetStoredDocumentPath, which checks again that the record
                // and the file both exist.
                response.Data = GetStoredDocumentPath(item, languageCode);
            }

            // Invoked with the same response on failure as well as success.
            completeHandler?.Invoke(response);
            return response;
        }

        /// <summary>
        /// Answers false and touches nothing when no local PDF exists for that language;
        /// completeHandler runs only on success. Deleting "en" from {en, de} leaves one file and
        /// updates the document; deleting "de" next removes the document row.
        /// </summary>
        public async Task<bool> DeleteDocument(DocumentItemModel item, string languageCode, Action<DocumentItemModel, string> completeHandler = null)
        {
            var file = item.GetLocalPdfFromLanguageCode(languageCode);
            if (file == null)
                return false;

            FileService.Current.DeleteFile(DocumentsFolder, FileName(item, languageCode));
            item.DeleteLocalPdf(file);
            // The child row is deleted directly, since UpdateWithChildrenAsync on the remaining
            // item is not relied on to remove it.
            await _sqliteConnection.Connection.DeleteAsync(file);
            if (item.LocalPdfs.Count == 0)
                await _documentsRepository.DeleteAsync(item);
            else
                await _documentsRepository.UpdateWithChildrenAsync(item);

            completeHandler?.Invoke(item, languageCode);
            return true;
        }

        public string GetStoredDocumentPath(DocumentItemModel item, string languageCode)
        {
            var name = FileName(item, languageCode);
            // Null unless both the stored record and the file on disk exist.
            if (item.GetLocalPdfFromLanguageCode(languageCode) == null || !FileService.Current.FileExists(DocumentsFolder, name))
                return null;
            return FileService.Current.GetLocalFilePath(DocumentsFolder, name);
        }

        public string GetStoredDocumentRemoteUrl(DocumentItemModel item, string languageCode)
        {
            // Prefers the stored record's URL, the reverse of the order DownloadDocument uses.
            return (FindPdf(item.LocalPdfs, languageCode) ?? FindPdf(item.Pdfs, languageCode))?.Url;
        }

        public Task<IEnumerable<DocumentItemModel>> GetLocalDocuments(int page, int itemsPerPage, DocumentSearchDtoModel queryModel)
        {
            var filters = new List<string>();
            var parameters = new List<object>();
            if (!string.IsNullOrWhiteSpace(queryModel?.SearchTitle))
            {
                filters.Add("Title LIKE ?");
                // The title filter matches anywhere in the title, after trimming: "  roof "
                // becomes "%roof%".
                parameters.Add("%" + queryModel.SearchTitle.Trim() + "%");
            }
            // DocumentType must parse as a StoredDocumentType; a null or unknown value adds no
            // filter. With neither filter, an empty string is passed as the condition.
            if (Enum.TryParse(queryModel?.DocumentType, out StoredDocumentType documentType))
            {
                filters.Add("StoredDocumentType = ?");
                parameters.Add((int)documentType);
            }
            return _documentsRepository.QueryWithChildrenAsync(string.Join(" AND ", filters), parameters.ToArray(), false, page, itemsPerPage);
        }

        public async Task<IEnumerable<string>> GetLocalDocumentsTitles()
        {
            // Loads every stored document to collect the titles, with duplicates removed.
            return (await _documentsRepository.GetAllAsync()).Select(x => x.Title).Distinct().ToList();
        }

        public async Task<IEnumerable<DocumentItemModel>> DocumentsWithCacheMatches(IEnumerable<DocumentItemModel> documents)
        {
            // The returned list holds the same item objects, changed in place.
            var items = documents.ToList();
            foreach (var item in items)
            {
                var id = item.Id;
                var stored = await _documentsRepository.GetWithChildrenAsync(x => x.Id == id);
                // Items not stored on the device keep their LocalPdfs as received. Each item costs
                // one query.
                if (stored != null)
                    item.LocalPdfs = stored.LocalPdfs;
            }
            return items;
        }

        private static DocumentItemFileModel FindPdf(IEnumerable<DocumentItemFileModel> pdfs, string languageCode)
        {
            // A null list gives null; otherwise the first exact language-code match.
            return pdfs?.FirstOrDefault(x => x.LanguageCode == languageCode);
        }

        private static string FileName(DocumentItemModel item, string languageCode)
        {
            return $"{item.Id}_{languageCode}.pdf";
        }
    }
}
