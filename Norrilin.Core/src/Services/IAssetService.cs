/*
 * Contract that reads an asset by path and returns its contents synchronously as text.
 */
namespace Norrilin.Core.Services
{
    public interface IAssetService
    {
        string ReadAssetText(string path);
       
    }
}
