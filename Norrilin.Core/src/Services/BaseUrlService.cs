namespace Norrilin.Core.Services
{
    public abstract class BaseUrlService : IBaseUrlService
    {
        public abstract string Get();
    }
}
