/*
 * The filters of the documents and videos lists, as the web site's documents configuration gives
 * them: the categories.
 */
using System.Collections.Generic;
using Norrilin.Core.Model.Products;
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Documents
{
    public class DocumentsSearchFiltersDTOModel
    {
        [JsonProperty(PropertyName = "categories")]
        public List<KeyValueDtoModel> Categories { get; set; }
    }
}
