/*
 * Response model whose UserDetails holds plain text, not the database UserDetails type.
 */
using Norrilin.Core.Models.database;

namespace Norrilin.Core.Models.api.responses
{
    public class MyProfile
    {
        public string UserDetails { get; set; }

    }
}
