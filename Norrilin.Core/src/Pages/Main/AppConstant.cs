/*
 * Names shared between the pages, such as the message that a stored file was removed.
 */
namespace Norrilin.Core.Pages.Main
{
    public static class AppConstant
    {
        public const string DeleteMessageID = "DeleteLocalFile";
    }
}
