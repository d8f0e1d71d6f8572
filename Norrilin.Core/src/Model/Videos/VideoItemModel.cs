/*
 * Holds one video entry's id, title, topic, category and two URLs as settable properties, with no
 * checks or behavior.
 */
namespace Norrilin.Core.Model.Videos
{
    public class VideoItemModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Topic { get; set; }

        public string Category { get; set; }

        public string VideoUrl { get; set; }

        public string ThumbnailUrl { get; set; }
    }
}
