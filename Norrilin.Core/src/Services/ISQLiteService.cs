/*
 * The on-device account database: its connection and the writes the account store makes.
 */
using Norrilin.Core.Models.database;
using Norrilin.Core.Services.SQLite.Configurations.databaseTables;
using SQLite;
using System.Threading.Tasks;

namespace Norrilin.Core.Services
{
    public interface ISQLiteService
    {
        /// <summary>
        /// Exposes the sqlite-net connection itself, so callers can read and write any table
        /// directly, not only through the calls below.
        /// </summary>
        SQLiteAsyncConnection AsyncConnection { get; }
        Task<bool> InsertOrUpdateAsync(UserDetails userDetails);
        Task<bool> DeleteUserDetailsAsync(UserDetails userDetails);
        /// <summary>
        /// Unlike the single-record delete, this gives back no result to check.
        /// </summary>
        Task DeleteAllUserDetailsAsync();
        Task<int> RemoveJobHistoryAsync(JobList jobList);
        /// <summary>
        /// InsertOrUpdateAsync is overloaded per table type, so the argument's compile-time type
        /// picks which overload runs.
        /// </summary>
        Task<bool> InsertOrUpdateAsync(SyncConfigurations syncConfigs);
        Task<bool> InsertOrUpdateAsync(SyncHistory syncHistory);
        Task DeleteAndVacuumAsync<T>() where T : new();
    }
}
