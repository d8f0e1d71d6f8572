/*
 * Receives a product's document title and its PDF file entries from JSON, mapped from the title
 * and pdfs fields.
 */
using System.Collections.Generic;
using Norrilin.Core.Model.Documents;
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Products
{
    public class ProductDocumentsInfoDTO
    {
        [JsonProperty(PropertyName = "title")]
        public string ProductDocumentTitle { get; set; }
        [JsonProperty(PropertyName = "pdfs")]
        public List<DocumentItemFileModel> Pdfs { get; set; }
    }
}
