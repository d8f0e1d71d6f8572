/*
 * Wraps the UserDetails row that sign-in saves to the local database.
 */
using Norrilin.Core.Models.database;

namespace Norrilin.Core.Models.api.requests
{
    public class SignInLocalRequest
    {
        public UserDetails UserDetails { get; set; }
    }
}
