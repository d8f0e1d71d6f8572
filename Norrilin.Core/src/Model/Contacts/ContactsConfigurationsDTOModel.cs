/*
 * The choices of the contact page and the offices that answer for each country.
 */
using System.Collections.Generic;
using Norrilin.Core.Model.Products;
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Contacts
{
    /// <summary>
    /// Contact page choices deserialized from JSON. The choice lists are key/title pairs whose keys
    /// go into the submitted message.
    /// </summary>
    public class ContactsConfigurationsDTOModel
    {
        [JsonProperty(PropertyName = "countries")]
        public List<KeyValueDtoModel> Countries { get; set; }

        [JsonProperty(PropertyName = "sectors")]
        public List<KeyValueDtoModel> Sectors { get; set; }

        /// <summary>
        /// Each office names the countries it serves by the keys used in Countries.
        /// </summary>
        [JsonProperty(PropertyName = "offices")]
        public List<ContactsConfigurationsOfficeDTOModel> Offices { get; set; }

        [JsonProperty(PropertyName = "industries")]
        public List<KeyValueDtoModel> Industries { get; set; }

        [JsonProperty(PropertyName = "question_types")]
        public List<KeyValueDtoModel> QuestionTypes { get; set; }

        [JsonProperty(PropertyName = "titles")]
        public List<KeyValueDtoModel> Titles { get; set; }
    }
}
