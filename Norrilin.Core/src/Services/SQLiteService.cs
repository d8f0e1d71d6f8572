/*
 * Owns one lazily opened SQLiteAsyncConnection and wraps the writes the app needs on it. The
 * connection is created on first use from DatabasePath, and the constructor has already fixed that
 * path. The three InsertOrUpdateAsync overloads share one pattern: update by primary key, insert
 * when nothing was updated, and throw if the insert also affected no row. The delete methods
 * differ in scope: clearing rows, dropping a table, or removing one record by key.
 */
using Norrilin.Core.Models;
using Norrilin.Core.Models.api.responses;
using Norrilin.Core.Models.database;
using Norrilin.Core.Services.Configurations;
using Norrilin.Core.Services.SQLite.Configurations.databaseTables;
using SQLite;
using SQLiteNetExtensionsAsync;
using SQLiteNetExtensionsAsync.Extensions;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Norrilin.Core.Services
{
    public class SQLiteService : ISQLiteService
    {
        private string _DatabasePath;
        public string DatabasePath
        {
            get
            {
                // Until a path is stored, every read builds a new InitializeDatabase and returns
                // its path without caching it.
                if (_DatabasePath == null)
                    return new InitializeDatabase().DatabasePath;
                else
                    return _DatabasePath;
            }

            set
            {
                _DatabasePath = value;
            }
        }

        SQLiteAsyncConnection _asyncConnection;
        public SQLiteAsyncConnection AsyncConnection
        {
            get
            {
                // The first access opens the connection with the path current at that moment;
                // changing DatabasePath afterwards does not affect an open connection.
                if(_asyncConnection == null)
                {
                    _asyncConnection = new SQLiteAsyncConnection(DatabasePath);
                    return _asyncConnection;
                }

                return _asyncConnection;
            }

            set
            {
                _asyncConnection = value;
            }
        }

        /// <summary>
        /// When DatabasePath is read here, _DatabasePath is still null, so the getter's fallback
        /// path is what gets passed to InitializeDatabase; that object's path is then
        /// stored.
        /// </summary>
        public SQLiteService()
        {
            var database = new InitializeDatabase(this.DatabasePath);
            this._DatabasePath = database.DatabasePath;
        }

        public async Task<bool> InsertOrUpdateAsync(UserDetails userDetails)
        {
            try
            {
                // UpdateAsync returns the number of rows changed; 0 means no row has this primary
                // key yet. For example, a first sign-in gives update 0, then insert 1, then true,
                // and a repeat sign-in gives update 1 and then true.
                var updateCount = await this.AsyncConnection.UpdateAsync(userDetails);
                if (updateCount == 0)
                {
                    var insertCount = await this.AsyncConnection.InsertAsync(userDetails);
                    if (insertCount == 0)
                    {
                        // An insert that reports 0 rows is treated as a failure and raised as an
                        // exception, so callers never receive false.
                        throw new Exception("");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<bool> DeleteUserDetailsAsync(UserDetails userDetails)
        {
            var isDeleted = false;
            // Dropping the table removes every user row and the table itself, whatever userDetails
            // holds; VACUUM then shrinks the database file. Any SQL error propagates instead of
            // yielding false.
            await this.AsyncConnection.ExecuteAsync("drop table UserDetails");
            await this.AsyncConnection.ExecuteAsync("VACUUM");
            isDeleted = true;

            return isDeleted;
        }

        public async Task DeleteAllUserDetailsAsync()
        {
            // Deletes every UserDetails row but keeps the table, and does not vacuum.
            await this.AsyncConnection.DeleteAllAsync<UserDetails>();
        }


        public async Task<int> RemoveJobHistoryAsync(JobList jobList)
        {
            // Deletes by primary key using IdJob and returns the number of rows removed, which is
            // 0 when no row has that key.
            return await this.AsyncConnection.DeleteAsync<JobList>(jobList.IdJob);
        }


        public async Task<bool> InsertOrUpdateAsync(SyncConfigurations syncConfigs)
        {
            try
            {
                // Uses the same update-then-insert pattern as the UserDetails overload, keyed on
                // the SyncConfigurations primary key.
                var updateCount = await this.AsyncConnection.UpdateAsync(syncConfigs);
                if (updateCount == 0)
                {
                    var insertCount = await this.AsyncConnection.InsertAsync(syncConfigs);
                    if (insertCount == 0)
                    {
                        throw new Exception("");
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<bool> InsertOrUpdateAsync(SyncHistory syncHistory)
        {
            try
            {
                // Uses the same update-then-insert pattern for a SyncHistory record.
                var updateCount = await this.AsyncConnection.UpdateAsync(syncHistory);
                if (updateCount == 0)
                {
                    var insertCount = await this.AsyncConnection.InsertAsync(syncHistory);
                    if (insertCount == 0)
                    {
                        throw new Exception("");
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Empties any mapped table while keeping its schema, then runs VACUUM so the freed pages
        /// are returned to the file.
        /// </summary>
        public async Task DeleteAndVacuumAsync<T>() where T : new()
        {
            await this.AsyncConnection.DeleteAllAsync<T>();
            await this.AsyncConnection.ExecuteAsync("VACUUM");
        }


    }
}
