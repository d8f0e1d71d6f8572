/*
 * Calls the servers over HTTP and reads every answer into a BaseResponseModel. The message handler
 * is the platform's, registered by the host. A failed call gives an unsuccessful response with the
 * error as its message instead of throwing.
 */
using Newtonsoft.Json;
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Bases;
using Norrilin.Core.Utilities;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Norrilin.Core.Repositories.Remotes
{
    public class BaseRemoteRepository : IBaseRemoteRepository
    {
        protected readonly HttpClient Client;

        public BaseRemoteRepository(HttpMessageHandler handler)
        {
            // Passing false means disposing this client leaves the host's handler undisposed.
            Client = new HttpClient(handler, false);
        }

        public Task<BaseResponseModel<T>> GetAsync<T>(string url, CancellationToken cancellationToken) where T : class
        {
            return SendAsync<T>(CreateRequest(HttpMethod.Get, url), cancellationToken);
        }

        public Task<BaseResponseModel<T>> PostAsync<T>(string url, CancellationToken cancellationToken, object param = null) where T : class
        {
            var request = CreateRequest(HttpMethod.Post, url);
            request.Content = HttpContentHelper.CreatePostJsonParam(param, true);
            return SendAsync<T>(request, cancellationToken);
        }

        /// <summary>
        /// Answers null on a non-success status or any exception, not an error response. The body
        /// is streamed in 8 KB chunks because only the headers are awaited.
        /// </summary>
        public async Task<byte[]> DownloadFile(string url, Action<float> progressHandler = null)
        {
            try
            {
                using (var response = await Client.SendAsync(CreateRequest(HttpMethod.Get, url), HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!response.IsSuccessStatusCode)
                        return null;

                    // Without a Content-Length header, total is 0. Progress is then reported only
                    // once, as 1 at the end.
                    var total = response.Content.Headers.ContentLength ?? 0;
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    using (var data = new MemoryStream())
                    {
                        var buffer = new byte[8192];
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            data.Write(buffer, 0, read);
                            if (total > 0)
                                progressHandler?.Invoke((float)data.Length / total);
                        }
                        progressHandler?.Invoke(1f);
                        return data.ToArray();
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected virtual HttpRequestMessage CreateRequest(HttpMethod method, string url)
        {
            return new HttpRequestMessage(method, url);
        }

        /// <summary>
        /// The body is read whatever the status code, so an error status with a JSON body is still
        /// deserialized as a response.
        /// </summary>
        private async Task<BaseResponseModel<T>> SendAsync<T>(HttpRequestMessage request, CancellationToken cancellationToken) where T : class
        {
            try
            {
                using (var response = await Client.SendAsync(request, cancellationToken))
                {
                    return ReadResponse<T>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception ex)
            {
                // Network failures and cancellation end here too: the caller gets IsSuccess false
                // with the exception's message instead of an exception.
                return new BaseResponseModel<T> { IsSuccess = false, ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// A body that deserializes to null, such as an empty string, gives "Empty response". Only
        /// JsonException is caught here; other exceptions reach the caller, which is SendAsync's
        /// catch when called from there.
        /// </summary>
        public static BaseResponseModel<T> ReadResponse<T>(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<BaseResponseModel<T>>(json)
                    ?? new BaseResponseModel<T> { IsSuccess = false, ErrorMessage = "Empty response" };
            }
            catch (JsonException ex)
            {
                return new BaseResponseModel<T> { IsSuccess = false, ErrorMessage = ex.Message };
            }
        }
    }
}
