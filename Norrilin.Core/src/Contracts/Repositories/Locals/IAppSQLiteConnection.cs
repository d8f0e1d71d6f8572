using System;
using System.Threading.Tasks;
using SQLite;

namespace Norrilin.Core.Contracts.Repositories.Locals
{
    /// <summary>
    /// App SQLite connection.
    /// </summary>
    public interface IAppSQLiteConnection
    {
        /// <summary>
        /// Get SQLite connection.
        /// </summary>
        /// <value>SQLite connection</value>
        SQLiteAsyncConnection Connection { get; }

        /// <summary>
        /// Refreshes the connection.
        /// </summary>
        void RefreshConnection();

        /// <summary>
        /// Gets the database.
        /// </summary>
        /// <returns></returns>
        byte[] GetDatabase();

        /// <summary>
        /// Gets the database path.
        /// </summary>
        /// <returns></returns>
        string GetDatabasePath();

        /// <summary>
        /// Sets the database version at current db version
        /// </summary>
        void SetDatabaseVersion(string version);

        /// <summary>
        /// Gets database version.
        /// </summary>
        /// <returns></returns>
        Task<Version> GetDatabaseVersion();
    }
}
