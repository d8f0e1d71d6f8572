/*
 * Holds one legal text; the JSON field body fills Content, while Id and Title bind by name.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Legal
{
    public class LegalItemModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        [JsonProperty(PropertyName = "body")]
        public string Content { get; set; }
    }
}
