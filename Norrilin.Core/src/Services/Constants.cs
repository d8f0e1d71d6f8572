/*
 * The keys that the data services send with their requests.
 */
namespace Norrilin.Core.Services
{
    public static class Constants
    {
        public static class AppService
        {
            public const string ApiKey = "norrilin-app";
            public const string ApiPdfKey = "norrilin-app-pdf";
        }
    }
}
