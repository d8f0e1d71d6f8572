/*
 * Answers from the bundled "Api/*.json" assets instead of a server, after MockConstant.TaskDelay.
 * An asset holds a whole answer (success, data, message); the query part of a path is ignored.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Repositories.Remotes;
using Norrilin.Core.Services;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Core.Mock.Repositories.Remotes
{
    /// <summary>
    /// Mock remote repository. Each call waits the mock delay, drops the query from the url and
    /// reads the asset at the remaining path; for example Api/user.json?id=3 reads Api/user.json.
    /// GET and POST parse the asset as a whole response, and DownloadFile returns the asset's UTF-8
    /// bytes.
    /// </summary>
    public class FileRemoteRepository : IBaseMockRemoteRepository
    {
        private readonly IAssetService _assetService;

        public FileRemoteRepository(IAssetService assetService)
        {
            _assetService = assetService;
        }

        public async Task<BaseResponseModel<T>> GetAsync<T>(string url, CancellationToken cancellationToken) where T : class
        {
            // Cancellation throws here, before the try, so the caller gets an exception rather
            // than a failed response.
            await Task.Delay(MockConstant.TaskDelay, cancellationToken);
            try
            {
                return BaseRemoteRepository.ReadResponse<T>(_assetService.ReadAssetText(url.Split('?')[0]));
            }
            catch (Exception ex)
            {
                // Any exception from reading or parsing becomes IsSuccess false, carrying the
                // exception's message.
                return new BaseResponseModel<T> { IsSuccess = false, ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// The body is ignored, so a POST answers with the same asset as a GET.
        /// </summary>
        public Task<BaseResponseModel<T>> PostAsync<T>(string url, CancellationToken cancellationToken, object param = null) where T : class
        {
            return GetAsync<T>(url, cancellationToken);
        }

        public async Task<byte[]> DownloadFile(string url, Action<float> progressHandler = null)
        {
            // There is no cancellation and no catch here, so a read failure propagates. Progress
            // is reported once, as complete.
            await Task.Delay(MockConstant.TaskDelay);
            var bytes = Encoding.UTF8.GetBytes(_assetService.ReadAssetText(url.Split('?')[0]));
            progressHandler?.Invoke(1f);
            return bytes;
        }
    }
}
