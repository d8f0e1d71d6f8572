/*
 * Makes the on-device database file and the tables it holds. Without a path it only names the
 * default file in the app's data folder.
 */
using Norrilin.Core.Models.database;
using Norrilin.Core.Services.SQLite.Configurations.databaseTables;
using SQLite;
using System;
using System.IO;

namespace Norrilin.Core.Services.Configurations
{
    public class InitializeDatabase
    {
        public string DatabasePath { get; }

        public InitializeDatabase()
        {
            DatabasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Account.db3");
        }

        public InitializeDatabase(string databasePath)
        {
            DatabasePath = databasePath;
            Directory.CreateDirectory(Path.GetDirectoryName(databasePath));
            using (var connection = new SQLiteConnection(databasePath))
            {
                connection.CreateTable<UserDetails>();
                connection.CreateTable<JobList>();
                connection.CreateTable<SyncConfigurations>();
                connection.CreateTable<SyncHistory>();
            }
        }
    }
}
