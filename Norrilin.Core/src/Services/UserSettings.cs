/*
 * Stores the current user as a JSON string under the key "User" in the platform settings. GetUser
 * deserializes that string, and when nothing is stored it falls back to a serialized empty
 * UserModel, so it returns a default user instead of null. SetUser overwrites the key, and
 * RemoveUser deletes it.
 */
using Norrilin.Core.Model.Authentications;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Norrilin.Core.Services
{
    public class UserSettings : IUserSettings
    {
        /// <summary>
        /// Returns null on platforms where CrossSettings is unsupported.
        /// </summary>
        private ISettings AppSettings
        {
            get
            {
                if (CrossSettings.IsSupported)
                    return CrossSettings.Current;
                else
                    return null;
            }
        }

        private string User
        {
            get
            {
                return AppSettings.GetValueOrDefault("User", JsonConvert.SerializeObject(new UserModel()));
            }
            set
            {
                AppSettings.AddOrUpdateValue("User", value);
            }
        }

        public UserModel GetUser()
        {
            return JsonConvert.DeserializeObject<UserModel>(User);
        }

        public void SetUser(UserModel user)
        {
            User = JsonConvert.SerializeObject(user);
        }

        public void RemoveUser()
        {
            AppSettings.Remove("User");
        }

        /// <summary>
        /// Clears every stored setting, not just the "User" key.
        /// </summary>
        public void ClearAll()
        {
            AppSettings.Clear();
        }
    }
}
