/*
 * Builds the request body for a product search by name, with an exact-match flag and paging.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Products.Search
{
    public class ProductsSearchByKeywordDTOModel : IProductSearchModel
    {
        [JsonProperty(PropertyName = "searchMode")]
        public string SearchMode { get; set; }

        [JsonProperty(PropertyName = "productName")]
        public string ProductName { get; set; }

        [JsonProperty(PropertyName = "isExactSearch")]
        public bool IsExactSearch { get; set; }

        [JsonProperty(PropertyName = "page")]
        public int Page { get; set; }

        /// <summary>
        /// A public field that Json.NET still serializes; it defaults to 20.
        /// </summary>
        [JsonProperty(PropertyName = "itemsPerPage")]
        public int ItemsPerPage = 20;
    }
}
