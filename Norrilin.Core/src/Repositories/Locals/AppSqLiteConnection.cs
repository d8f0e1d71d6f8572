/*
 * The app's SQLite connection, shared by every local repository. It opens the database in the
 * app's data folder on first use and creates the tables the app stores (the downloaded documents
 * and their files). The database version is kept in SQLite's user_version.
 */
using Norrilin.Core.Contracts.Repositories.Locals;
using Norrilin.Core.Model.Documents;
using SQLite;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Norrilin.Core.Repositories.Locals
{
    public class AppSqLiteConnection : IAppSQLiteConnection
    {
        private const string DatabaseName = "Norrilin.db3";

        private SQLiteAsyncConnection _connection;

        public SQLiteAsyncConnection Connection
        {
            get
            {
                if (_connection == null)
                    _connection = Open();
                return _connection;
            }
        }

        public void RefreshConnection()
        {
            var old = _connection;
            _connection = Open();
            old?.CloseAsync().Wait();
        }

        public byte[] GetDatabase()
        {
            return File.ReadAllBytes(GetDatabasePath());
        }

        public string GetDatabasePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), DatabaseName);
        }

        public void SetDatabaseVersion(string version)
        {
            var v = Version.Parse(version);
            Connection.ExecuteAsync($"PRAGMA user_version = {v.Major * 1000000 + v.Minor * 1000 + Math.Max(v.Build, 0)}").Wait();
        }

        public async Task<Version> GetDatabaseVersion()
        {
            var value = await Connection.ExecuteScalarAsync<int>("PRAGMA user_version");
            return new Version(value / 1000000, value / 1000 % 1000, value % 1000);
        }

        private SQLiteAsyncConnection Open()
        {
            var path = GetDatabasePath();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var connection = new SQLiteAsyncConnection(path);
            connection.CreateTablesAsync<DocumentItemModel, DocumentItemFileModel>().Wait();
            return connection;
        }
    }
}
