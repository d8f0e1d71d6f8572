/*
 * Signs in, registers and resets passwords against the customer portal through the plain remote
 * repository (no session exists yet), and reads the choices of the register and profile forms.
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
    public class UserDataService : BaseDataService<UserModel>, IUserDataService
    {
        #region Constructors

        public UserDataService(IBaseRemoteRepository remoteRepository)
            : base(remoteRepository, UrlConstant.Authentication, Constants.AppService.ApiKey)
        {
        }

        #endregion

        #region implementation of IUserDataService

        public Task<BaseResponseModel<UserProfileFormConfigurationsModel>> GetProfileFormConfigurations(CancellationToken cancellationToken)
        {
            return RemoteRepository.GetAsync<UserProfileFormConfigurationsModel>(CreateUrl(UrlConstant.ProfileFormConfigurations, new Dictionary<string, string>()), cancellationToken);
        }

        /// <summary>
        /// On success the answered user carries the session token.
        /// </summary>
        public Task<BaseResponseModel<UserModel>> Authenticate(UserLoginDTOModel userLoginDtoModel, CancellationToken cancellationToken)
        {
            return RemoteRepository.PostAsync<UserModel>(UrlConstant.Authentication, cancellationToken, userLoginDtoModel);
        }

        public Task<BaseResponseModel<UserModel>> Register(UserRegisterDTOModel userRegisterDtoModel, CancellationToken cancellationToken)
        {
            return RemoteRepository.PostAsync<UserModel>(UrlConstant.Registration, cancellationToken, userRegisterDtoModel);
        }

        /// <summary>
        /// The answer's message is shown to the user whether it succeeds or not.
        /// </summary>
        public Task<BaseResponseModel<UserModel>> ResetPassword(UserForgotPasswordDTOModel userForgotPasswordDTOModel, CancellationToken cancellationToken)
        {
            return RemoteRepository.PostAsync<UserModel>(UrlConstant.ResetPassword, cancellationToken, userForgotPasswordDTOModel);
        }

        #endregion
    }
}
