/*
 * Reads and updates the signed-in user's profile and ends the session, through the authenticated
 * repository so each call carries the session token.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Authentications;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Utilities;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Core.Services.Data
{
    /// <summary>
    /// Built on the authenticated repository, so each call here carries the stored user's bearer
    /// token.
    /// </summary>
    public class ProfileDataService : BaseDataService<UserModel>, IProfileDataService
    {
        #region Constructors

        public ProfileDataService(IBaseAuthenticatedRemoteRepository remoteRepository)
            : base(remoteRepository, UrlConstant.Profile, Constants.AppService.ApiKey)
        {
        }

        #endregion

        #region implementation of IProfileDataService

        public Task<BaseResponseModel<UserModel>> GetProfile(CancellationToken cancellationToken)
        {
            // Uses the Profile URL with only api_key appended, without the page and limit of
            // GetItemList.
            return RemoteRepository.GetAsync<UserModel>(CreateUrl(UrlConstant.Profile, new Dictionary<string, string>()), cancellationToken);
        }

        public Task<BaseResponseModel<UserModel>> UpdateProfile(UserUpdateDTOModel userUpdateDtoModel, CancellationToken cancellationToken)
        {
            // Posts to a separate UpdateProfile URL, without api_key, since PostAsync does not use
            // CreateUrl. The answer is read as a UserModel.
            return RemoteRepository.PostAsync<UserModel>(UrlConstant.UpdateProfile, cancellationToken, userUpdateDtoModel);
        }

        public Task<BaseResponseModel<List<object>>> Logout(CancellationToken cancellationToken)
        {
            // No param is passed, so the post's content is whatever HttpContentHelper builds from
            // null. Failures come back as an unsuccessful response.
            return RemoteRepository.PostAsync<List<object>>(UrlConstant.LogoutProfile, cancellationToken);
        }

        #endregion
    }
}
