using System;
using System.Threading;
using System.Threading.Tasks;
using Norrilin.Core.Model.Bases;

namespace Norrilin.Core.Contracts.Repositories.Remotes
{
    /// <summary>
    /// I base remote repository.
    /// </summary>
    public interface IBaseRemoteRepository
    {
        /// <summary>
        /// Get the specified url.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        Task<BaseResponseModel<T>> GetAsync<T>(string url, CancellationToken cancellationToken) where T : class;

        /// <summary>
        /// Post the specified url and param.
        /// </summary>
        /// <returns>The post.</returns>
        /// <param name="url">URL.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <param name="param">Parameter.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        Task<BaseResponseModel<T>> PostAsync<T>(string url, CancellationToken cancellationToken, object param = null) where T : class;

        /// <summary>
        /// Media download HTTPS
        /// </summary>
        /// <param name="url"></param>
        /// <param name="progressHandler"></param>
        /// <returns></returns>
        Task<byte[]> DownloadFile(string url, Action<float> progressHandler = null);
    }
}
