/*
 * The one answer shape of every server call: a success flag, the data and a message. The message
 * is shown on success too, so it is not only an error.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Bases
{
    public class BaseResponseModel<T>
    {
        [JsonProperty(PropertyName = "success")]
        public bool IsSuccess { get; set; }

        [JsonProperty(PropertyName = "data")]
        public T Data { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string ErrorMessage { get; set; }
    }
}
