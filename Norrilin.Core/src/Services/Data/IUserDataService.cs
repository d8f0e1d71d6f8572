/*
 * Account contract over UserModel. Authenticate, Register and ResetPassword each take their own
 * DTO and a cancellation token and return a wrapped UserModel. GetProfileFormConfigurations
 * returns a UserProfileFormConfigurationsModel.
 */
using Norrilin.Core.Model.Authentications;
using Norrilin.Core.Model.Bases;
using System.Threading.Tasks;
using System.Threading;

namespace Norrilin.Core.Services.Data
{
    public interface IUserDataService : IBaseDataService<UserModel>
    {
        Task<BaseResponseModel<UserProfileFormConfigurationsModel>> GetProfileFormConfigurations(CancellationToken cancellationToken);
        Task<BaseResponseModel<UserModel>> Authenticate(UserLoginDTOModel userLoginDtoModel, CancellationToken cancellationToken);
        Task<BaseResponseModel<UserModel>> Register(UserRegisterDTOModel userRegisterDtoModel, CancellationToken cancellationToken);
        Task<BaseResponseModel<UserModel>> ResetPassword(UserForgotPasswordDTOModel userForgotPasswordDTOModel, CancellationToken cancellationToken);
    }
}
