/*
 * Keeps the app's files in sub-folders of the app's data folder.
 */
using System;
using System.IO;

namespace Norrilin.Core.Services
{
    public class LocalFileService : IFileService
    {
        /// <summary>
        /// Root is worked out again on each access, and SpecialFolderOption.Create makes
        /// GetFolderPath create the app data folder when it is missing.
        /// </summary>
        private static string Root => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

        /// <summary>
        /// This overload looks directly under Root, with no sub-folder.
        /// </summary>
        public bool FileExists(string fileName)
        {
            return File.Exists(Path.Combine(Root, fileName));
        }

        public bool FileExists(string subFolder, string fileName)
        {
            return File.Exists(GetLocalFilePath(subFolder, fileName));
        }

        public string GetLocalFilePath(string subFolder, string filename)
        {
            return Path.Combine(Root, subFolder, filename);
        }

        /// <summary>
        /// File.ReadAllBytes throws when the file or sub-folder is missing, so check FileExists
        /// first.
        /// </summary>
        public byte[] ReadFile(string subFolder, string filename)
        {
            return File.ReadAllBytes(GetLocalFilePath(subFolder, filename));
        }

        public string WriteFile(byte[] data, string subFolder, string filename)
        {
            // File.WriteAllBytes does not create folders, so the sub-folder is made first. An
            // existing file is overwritten.
            Directory.CreateDirectory(Path.Combine(Root, subFolder));
            var path = GetLocalFilePath(subFolder, filename);
            File.WriteAllBytes(path, data);
            return path;
        }

        public void DeleteFile(string subFolder, string filename)
        {
            var path = GetLocalFilePath(subFolder, filename);
            // File.Delete already ignores a missing file, but it throws when the sub-folder itself
            // is missing. This check avoids both cases.
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
