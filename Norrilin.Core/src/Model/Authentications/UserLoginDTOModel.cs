/*
 * What the login page sends to sign in: the e-mail and the password.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Authentications
{
    public class UserLoginDTOModel
    {
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }
    }
}
