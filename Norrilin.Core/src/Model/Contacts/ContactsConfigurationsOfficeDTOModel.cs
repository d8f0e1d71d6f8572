/*
 * An office: the country keys it serves, its phone and, for each sector key, the e-mail address
 * to write to (as the pair's Title).
 */
using System.Collections.Generic;
using Norrilin.Core.Model.Products;
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Contacts
{
    public class ContactsConfigurationsOfficeDTOModel
    {
        [JsonProperty(PropertyName = "countries")]
        public List<string> Countries { get; set; }

        [JsonProperty(PropertyName = "phone")]
        public string Phone { get; set; }

        [JsonProperty(PropertyName = "sectors")]
        public List<KeyValueDtoModel> Sectors { get; set; }
    }
}
