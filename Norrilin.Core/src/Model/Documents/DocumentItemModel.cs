/*
 * Describes a stored document and the PDF files kept for it on the device, keyed by language. Its
 * Id is a Guid built from the numeric document id and the document type. The Id is rebuilt
 * whenever either value changes, so local PDF entries added afterwards point at that composite Id.
 * LocalPdfs is the list saved as a cascading one-to-many relation, while Pdfs is filled only from
 * JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrilin.Core.Model.Bases;
using static Norrilin.Core.Utility.Enums;
using Newtonsoft.Json;
using SQLiteNetExtensions.Attributes;

namespace Norrilin.Core.Model.Documents
{
    public class DocumentItemModel : BaseDataModel<Guid>
    {
        private int _documentId;
        private StoredDocumentType _documentType;

        public DocumentItemModel()
        {
            LocalPdfs = new List<DocumentItemFileModel>();
            Pdfs = new List<DocumentItemFileModel>();
        }

        [JsonProperty(PropertyName = "id")]
        public int DocumentId
        {
            get
            {
                return _documentId;
            }
            set
            {
                _documentId = value;
                // Recomputes Id on every set, so Id is correct once both DocumentId and
                // StoredDocumentType are assigned, in either order.
                SetGuid();
            }
        }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "topic")]
        public string Topic { get; set; }

        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "documentUrl")]
        public string DocumentUrl { get; set; }

        [OneToMany(CascadeOperations = CascadeOperation.All), JsonProperty(PropertyName = "local_pdfs")]
        public List<DocumentItemFileModel> LocalPdfs { get; set; }

        [SQLite.Ignore, JsonProperty(PropertyName = "pdfs")]
        public List<DocumentItemFileModel> Pdfs { get; set; }

        [JsonProperty(PropertyName = "document_type")]
        public StoredDocumentType StoredDocumentType
        {
            get
            {
                return _documentType;
            }
            set
            {
                _documentType = value;
                SetGuid();
            }
        }

        /// <summary>
        /// Updates or inserts by LanguageCode. An existing entry with the same code takes the new
        /// data through CopyDataFrom. Otherwise the given instance itself joins the list, with its
        /// DocumentId set to this Id.
        /// </summary>
        public void AddLocalPdf(DocumentItemFileModel itemModel)
        {
            DocumentItemFileModel currentModel = null;

            if (LocalPdfs.Count() > 0)
            {
                currentModel = LocalPdfs.Where(x => x.LanguageCode == itemModel.LanguageCode).FirstOrDefault();
            }

            if (currentModel != null)
            {
                currentModel.CopyDataFrom(itemModel);
            }
            else
            {
                currentModel = itemModel;
                currentModel.DocumentId = Id;
                LocalPdfs.Add(currentModel);
            }
        }

        /// <summary>
        /// Returns null when no local PDF has that language code.
        /// </summary>
        public DocumentItemFileModel GetLocalPdfFromLanguageCode(string languageCode)
        {
            DocumentItemFileModel fileModel = null;

            if (LocalPdfs.Count() > 0)
            {
                fileModel = LocalPdfs.Where(x => x.LanguageCode == languageCode).FirstOrDefault();
            }

            return fileModel;
        }

        public void DeleteLocalPdf(DocumentItemFileModel modelToRemove)
        {
            LocalPdfs.Remove(modelToRemove);
        }

        void SetGuid()
        {
            // Packs the id into the first four bytes and the type's numeric value into the next
            // two; the remaining bytes stay zero. Example: id 42 with a type value of 1 gives
            // 0000002a-0001-0000-0000-000000000000.
            Id = new Guid(_documentId, (short)StoredDocumentType, 0, new byte[8]);
        }
    }
}
