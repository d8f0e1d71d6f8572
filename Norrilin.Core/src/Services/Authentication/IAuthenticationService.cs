/*
 * Contract for local account handling: storing the UserDetails row on sign-in, reading it back,
 * signing out, deleting the account, fetching a profile and activating push.
 */
using System.Threading.Tasks;
using Norrilin.Core.Models.api.requests;
using Norrilin.Core.Models.api.responses;
using Norrilin.Core.Models.database;

namespace Norrilin.Core.Services.Authentication
{
    public interface IAuthenticationService
    {
        Task<bool> SignInAsync(SignInLocalRequest signInLocalRequest);        
        Task<UserDetails> GetAccountAsync();
        Task<MyProfile> GetUserDetailsAPI();
        Task SignOutAsync();        
        Task<bool> DeleteAccountAsync();
        Task ActivateAccountPush(string blobID, string email, string gcm, string type);

    }
}
