/*
 * A compile-time constant whose value callers embed, so changing it requires rebuilding them.
 */
namespace Norrilin.Core.Utilities
{
    public static class Constants
    {
        /// <summary>
        /// AppCenterAppSecret of the project from the AppCenter Portal
        /// </summary>
        /// <returns>AppCenter app secret</returns>
        public const string AppCenterAppSecret = "YOUR_APPCENTER_APP_SECRET";
    }
}
