/*
 * Keeps the signed-in user as a UserDetails row in the on-device SQLite database, working entirely
 * through the SQLite service. Sign-in writes the row, GetAccountAsync reads back the row that has
 * a UserUUID, and DeleteAccountAsync looks that row up before asking the service to remove it.
 * Sign-out empties the UserDetails rows but keeps the table.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

using SQLite;
using Norrilin.Core.Models.api.requests;
using Norrilin.Core.Models.api.responses;
using Norrilin.Core.Models.database;
using Norrilin.Core.Services.Configurations;
using Norrilin.Core.Extensions;
using SQLiteNetExtensions;
using SQLiteNetExtensionsAsync;
using SQLiteNetExtensionsAsync.Extensions;

namespace Norrilin.Core.Services.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        ISQLiteService _sqliteService;
        IWebApiService _webapiService;
        public AuthenticationService(ISQLiteService sqliteService, IWebApiService webapiService)
        {
            _sqliteService = sqliteService;
            _webapiService = webapiService;
        }

        public async Task<bool> SignInAsync(SignInLocalRequest signInLocalRequest)
        {
            try
            {
                // The service tries an update first and inserts only if no row matched, so signing
                // in again with the same key refreshes the row; it yields true or throws, never
                // false.
                return await _sqliteService.InsertOrUpdateAsync(signInLocalRequest.UserDetails);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public async Task SignOutAsync()
        {
            await _sqliteService.DeleteAllUserDetailsAsync();
        }

        public async Task<bool> DeleteAccountAsync()
        {
            try
            {
                var account = await GetAccountAsync();
                // With no account read back, nothing is deleted and the caller gets false.
                if (account == null)
                    return false;

                // The service drops the entire UserDetails table rather than just this row.
                return await _sqliteService.DeleteUserDetailsAsync(account);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<UserDetails> GetAccountAsync()
        {
            // The account is the row whose UserUUID is set; rows stored without one are never
            // returned here.
            var account = await _sqliteService.AsyncConnection
                .Table<UserDetails>()
                .FirstOrDefaultAsync(p => p.UserUUID != null);

            return account;
        }

        public async Task<MyProfile> GetUserDetailsAPI()
        {
            return null;
        }

        public async Task ActivateAccountPush(string blobID, string email, string gcm, string type)
        {
        }


    }
}
