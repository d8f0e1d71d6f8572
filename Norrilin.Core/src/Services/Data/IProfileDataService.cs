/*
 * Profile contract over UserModel that fetches and updates the profile and logs out. Each call can
 * be cancelled and returns a BaseResponseModel, and Logout's payload is an untyped List<object>.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Norrilin.Core.Model.Authentications;
using Norrilin.Core.Model.Bases;

namespace Norrilin.Core.Services.Data
{
    public interface IProfileDataService : IBaseDataService<UserModel>
    {
        Task<BaseResponseModel<UserModel>> GetProfile(CancellationToken cancellationToken);
        Task<BaseResponseModel<UserModel>> UpdateProfile(UserUpdateDTOModel userUpdateDtoModel, CancellationToken cancellationToken);
        Task<BaseResponseModel<List<object>>> Logout(CancellationToken cancellationToken);

    }

}
