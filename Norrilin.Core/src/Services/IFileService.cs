/*
 * File contract keyed by sub-folder and file name. WriteFile returns a string, and one FileExists
 * overload omits the sub-folder.
 */
namespace Norrilin.Core.Services
{
    public interface IFileService
    {
        bool FileExists(string fileName);

        bool FileExists(string subFolder, string fileName);

        string GetLocalFilePath(string subFolder, string filename);

        byte[] ReadFile(string subFolder, string filename);

        string WriteFile(byte[] data, string subFolder, string filename);

        void DeleteFile(string subFolder, string filename);

    }
}
