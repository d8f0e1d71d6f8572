namespace Norrilin.Core.Services
{
    public abstract class AssetService : IAssetService
    {
        public abstract string ReadAssetText(string path);
    }
}
