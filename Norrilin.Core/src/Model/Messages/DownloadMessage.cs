/*
 * Reports download progress for an item by Id; the two constants name the progress message and the
 * completion message.
 */
namespace Norrilin.Core.Model.Messages
{
    public class DownloadMessage
    {
        public const string DownloadProgress = "DownloadProgress";
        public const string DownloadCompleted = "DownloadCompleted";

        public int Id { get; set; }

        public float Percentage { get; set; }
    }
}
