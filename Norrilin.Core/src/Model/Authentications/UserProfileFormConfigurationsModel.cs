/*
 * The choices of the register and profile forms, each a list of key/title pairs.
 */
using System.Collections.Generic;
using Norrilin.Core.Model.Products;
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Authentications
{
    public class UserProfileFormConfigurationsModel
    {
        [JsonProperty(PropertyName = "genders")]
        public List<KeyValueDtoModel> Genders { get; set; }

        [JsonProperty(PropertyName = "countries")]
        public List<KeyValueDtoModel> Countries { get; set; }

        [JsonProperty(PropertyName = "main_industries")]
        public List<KeyValueDtoModel> MainIndustries { get; set; }

        [JsonProperty(PropertyName = "job_types")]
        public List<KeyValueDtoModel> JobTypes { get; set; }
    }
}
