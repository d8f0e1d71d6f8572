/*
 * Gets, sets and removes a single stored UserModel, all synchronously.
 */
using Norrilin.Core.Model.Authentications;
using Xamarin.Forms;
namespace Norrilin.Core.Services
{
    public interface IUserSettings
    {
        UserModel GetUser();
        void SetUser(UserModel user);
        void RemoveUser();
    }
}
