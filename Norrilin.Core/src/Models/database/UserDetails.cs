/*
 * The signed-in user's row in the on-device database.
 */
using SQLite;

namespace Norrilin.Core.Models.database
{
    public class UserDetails
    {
        [PrimaryKey]
        public string UserUUID { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }
    }
}
