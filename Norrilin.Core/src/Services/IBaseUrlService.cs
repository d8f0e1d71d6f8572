/*
 * Single-method contract that returns a base URL string synchronously and takes no parameters.
 */
namespace Norrilin.Core.Services
{
    public interface IBaseUrlService
    {
        string Get();
    }
}
