/*
 * The message the contact page sends to the company. Title, Country, Industry and TypeOfQuestion
 * are keys of the contact configuration; Mail is the signed-in user's e-mail.
 */
using Newtonsoft.Json;

namespace Norrilin.Core.Model.Contacts
{
    public class ContactsSubmitDTOModel
    {
        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "mail")]
        public string Mail { get; set; }

        [JsonProperty(PropertyName = "subject")]
        public string Subject { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "country")]
        public string Country { get; set; }

        [JsonProperty(PropertyName = "industry")]
        public string Industry { get; set; }

        [JsonProperty(PropertyName = "type_of_question")]
        public string TypeOfQuestion { get; set; }
    }
}
