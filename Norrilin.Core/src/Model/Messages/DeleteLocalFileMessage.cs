/*
 * Reports which language's local file was deleted and whether other files remain.
 */
namespace Norrilin.Core.Model.Messages
{
    public class DeleteLocalFileMessage
    {
        public string FileLanguageCode;
        public bool HasRemainingfiles;
    }
}
