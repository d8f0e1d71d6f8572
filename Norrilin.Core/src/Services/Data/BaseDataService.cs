/*
 * Base of the data services: a list paged by page and limit with extra query parameters, one item
 * by id, and a file download, all through the given repository. The service's API key goes with
 * each of these requests.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Bases;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Core.Services.Data
{
    public abstract class BaseDataService<T> : IBaseDataService<T> where T : class
    {
        /// <summary>
        /// Folder that DownloadFile writes into, through FileService.
        /// </summary>
        public const string DownloadsFolder = "Downloads";

        protected readonly IBaseRemoteRepository RemoteRepository;
        protected readonly string UrlApiList;
        protected readonly string ApiKey;

        protected BaseDataService(IBaseRemoteRepository remoteRepository, string urlApiList, string apiKey)
        {
            RemoteRepository = remoteRepository;
            UrlApiList = urlApiList;
            ApiKey = apiKey;
        }

        /// <summary>
        /// Page and limit are set first, so a queryParams entry with the same key replaces them;
        /// for example, {"page": "2"} overrides page. A null queryParams adds nothing.
        /// </summary>
        public virtual Task<BaseResponseModel<IEnumerable<T>>> GetItemList(int page, int limit, CancellationToken cancellationToken, IDictionary<string, string> queryParams = null)
        {
            var parameters = new Dictionary<string, string> { { "page", page.ToString() }, { "limit", limit.ToString() } };
            foreach (var param in queryParams ?? new Dictionary<string, string>())
                parameters[param.Key] = param.Value;
            return RemoteRepository.GetAsync<IEnumerable<T>>(CreateUrl(UrlApiList, parameters), cancellationToken);
        }

        public virtual Task<BaseResponseModel<T>> GetItemDetail(int id, CancellationToken cancellationToken)
        {
            // The id goes as a query parameter on the list URL, for example "…?id=7&api_key="
            // followed by the service's key.
            return RemoteRepository.GetAsync<T>(CreateUrl(UrlApiList, new Dictionary<string, string> { { "id", id.ToString() } }), cancellationToken);
        }

        /// <summary>
        /// Writes the file under the downloads folder and answers its local path.
        /// </summary>
        public virtual async Task<BaseResponseModel<string>> DownloadFile(string url, Action<float> progressHandler = null)
        {
            var data = await RemoteRepository.DownloadFile(url, progressHandler);
            // Null covers both a failed status and any exception inside the repository.
            if (data == null)
                return new BaseResponseModel<string> { IsSuccess = false, ErrorMessage = "The file could not be downloaded." };

            // The local name is the last segment of the URL's path, without its query string:
            // "/files/a.pdf?x=1" gives "a.pdf".
            var path = FileService.Current.WriteFile(data, DownloadsFolder, Path.GetFileName(new Uri(url).AbsolutePath));
            return new BaseResponseModel<string> { IsSuccess = true, Data = path };
        }

        protected string CreateUrl(string url, IDictionary<string, string> parameters)
        {
            // api_key always comes last. Any pair whose value is null is left out. Values are
            // URL-encoded, but keys are not.
            var query = parameters
                .Concat(new[] { new KeyValuePair<string, string>("api_key", ApiKey) })
                .Where(p => p.Value != null)
                .Select(p => p.Key + "=" + WebUtility.UrlEncode(p.Value));
            // A URL that already has a query gets "&". With no parameters the result is just the
            // URL plus "?api_key=" and the key.
            return url + (url.Contains("?") ? "&" : "?") + string.Join("&", query);
        }
    }
}
