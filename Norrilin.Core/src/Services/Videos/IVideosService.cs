/*
 * Contract for the videos list, paged and filtered by category through the inherited calls.
 */
using Norrilin.Core.Model.Videos;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.Videos
{
    public interface IVideosService : IBaseDataService<VideoItemModel>
    {
    }
}
