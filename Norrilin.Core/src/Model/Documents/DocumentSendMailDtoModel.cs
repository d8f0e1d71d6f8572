/*
 * What the app sends to have a document mailed to the signed-in user: its title and the address
 * of its PDF.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Documents
{
    public class DocumentSendMailDtoModel
    {
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "file")]
        public string File { get; set; }
    }
}
