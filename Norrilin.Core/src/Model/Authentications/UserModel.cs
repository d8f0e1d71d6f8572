/*
 * The signed-in user as the portal returns it on login and on the profile calls. It is kept in the
 * settings between runs, and its Token is the session that the authenticated calls send.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Authentications
{
    public class UserModel
    {
        [JsonProperty(PropertyName = "norrilinId")]
        public string NorrilinId { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// A key of the profile form's genders, e.g. "mr".
        /// </summary>
        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "jobType")]
        public string JobType { get; set; }

        [JsonProperty(PropertyName = "company")]
        public string Company { get; set; }

        [JsonProperty(PropertyName = "country")]
        public string Country { get; set; }

        [JsonProperty(PropertyName = "mainIndustry")]
        public string MainIndustry { get; set; }

        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }
    }
}
