/*
 * Base contract that the other data services extend. It offers a paged list with optional string
 * query parameters, one item by integer id, and a download that reports float progress and returns
 * a string result.
 */
using System;
using Norrilin.Core.Model.Bases;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;

namespace Norrilin.Core.Services.Data {
    public interface IBaseDataService<T> where T : class
    {
        Task<BaseResponseModel<IEnumerable<T>>> GetItemList(int page, int limit, CancellationToken cancellationToken, IDictionary<string, string> queryParams = null);
        Task<BaseResponseModel<T>> GetItemDetail(int id, CancellationToken cancellationToken);
        Task<BaseResponseModel<string>> DownloadFile(string url, Action<float> progressHandler = null);
    }
}
