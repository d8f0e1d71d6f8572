/*
 * The account store's web API; the store makes no call through it yet.
 */
namespace Norrilin.Core.Services.Configurations
{
    public interface IWebApiService
    {
    }

    public class WebApiService : IWebApiService
    {
    }
}
