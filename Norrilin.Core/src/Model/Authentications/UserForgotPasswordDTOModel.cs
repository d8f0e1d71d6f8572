/*
 * What the forgot-password page sends: the e-mail of the account.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Authentications
{
    public class UserForgotPasswordDTOModel
    {
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
    }
}
