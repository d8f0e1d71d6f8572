/*
 * Adds no members of its own: it gives BaseDataService the plain remote repository, the videos
 * list URL and the standard API key.
 */
using Norrilin.Core.Contracts.Repositories.Remotes;
using Norrilin.Core.Model.Videos;
using Norrilin.Core.Services.Data;

namespace Norrilin.Core.Services.Videos
{
    public class VideosService : BaseDataService<VideoItemModel>, IVideosService
    {
        #region Constructors

        public VideosService(IBaseRemoteRepository remoteRepository)
			: base(remoteRepository, "https://www.site.example/api/v1/videos?_format=json", Constants.AppService.ApiKey)
        {
        }

        #endregion
    }
}
