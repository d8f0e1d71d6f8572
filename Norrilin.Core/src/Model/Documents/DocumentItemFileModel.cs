/*
 * One language of a document: the language and its PDF's address. Stored in SQLite as a
 * DocumentItemModel's LocalPdfs; its key joins the document's key and the language, so
 * two languages of one document never clash.
 */
using System;
using Norrilin.Core.Model.Bases;
using Newtonsoft.Json;
using SQLiteNetExtensions.Attributes;

namespace Norrilin.Core.Model.Documents
{
    public class DocumentItemFileModel : BaseDataModel<string>
    {
        private Guid _documentId;
        private string _languageCode;

        [ForeignKey(typeof(DocumentItemModel))]
        public Guid DocumentId
        {
            get
            {
                return _documentId;
            }
            set
            {
                _documentId = value;
                SetId();
            }
        }

        [JsonProperty(PropertyName = "language_code")]
        public string LanguageCode
        {
            get
            {
                return _languageCode;
            }
            set
            {
                _languageCode = value;
                SetId();
            }
        }

        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }

        /// <summary>
        /// Takes the other file's language and address; the document it belongs to stays.
        /// </summary>
        public void CopyDataFrom(DocumentItemFileModel other)
        {
            LanguageCode = other.LanguageCode;
            Language = other.Language;
            Url = other.Url;
        }

        void SetId()
        {
            Id = _documentId.ToString() + "/" + _languageCode;
        }
    }
}
