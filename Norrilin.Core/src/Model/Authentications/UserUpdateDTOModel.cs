/*
 * What the profile page sends to update the signed-in user: the register fields and, when the
 * user wants a new one, the password twice.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Authentications
{
    public class UserUpdateDTOModel : UserRegisterDTOModel
    {
        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        [JsonProperty(PropertyName = "confirmPassword")]
        public string ConfirmPassword { get; set; }
    }
}
