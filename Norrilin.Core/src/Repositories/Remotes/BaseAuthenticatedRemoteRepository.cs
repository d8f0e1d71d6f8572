/*
 * A remote repository that sends the stored user's session token with every call.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Services;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Norrilin.Core.Repositories.Remotes
{
    /// <summary>
    /// Every request the base class builds, for GetAsync, PostAsync and DownloadFile alike, passes
    /// through the CreateRequest override below.
    /// </summary>
    public class BaseAuthenticatedRemoteRepository : BaseRemoteRepository, IBaseAuthenticatedRemoteRepository
    {
        private readonly IUserSettings _userSettings;

        public BaseAuthenticatedRemoteRepository(HttpMessageHandler handler, IUserSettings userSettings)
            : base(handler)
        {
            _userSettings = userSettings;
        }

        protected override HttpRequestMessage CreateRequest(HttpMethod method, string url)
        {
            var request = base.CreateRequest(method, url);
            // The token is read each time a request is built, so a sign-in or sign-out applies to
            // the next call. With no stored user or an empty token, the request goes without an
            // Authorization header.
            var token = _userSettings.GetUser()?.Token;
            if (!string.IsNullOrEmpty(token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return request;
        }
    }
}
