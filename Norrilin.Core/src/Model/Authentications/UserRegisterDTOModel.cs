/*
 * What the register page sends to open an account. The list fields carry the keys of the profile
 * form configurations: Civility a gender, Title a job type, Main an industry.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Authentications
{
    public class UserRegisterDTOModel
    {
        [JsonProperty(PropertyName = "civility")]
        public string Civility { get; set; }

        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string RegisterEmail { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "company")]
        public string Company { get; set; }

        [JsonProperty(PropertyName = "country")]
        public string Country { get; set; }

        [JsonProperty(PropertyName = "mainIndustry")]
        public string Main { get; set; }
    }
}
