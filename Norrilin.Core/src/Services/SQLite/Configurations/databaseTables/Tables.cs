/*
 * The other tables of the on-device database: jobs, and the sync settings and history.
 */
using SQLite;
using System;

namespace Norrilin.Core.Services.SQLite.Configurations.databaseTables
{
    public class JobList
    {
        [PrimaryKey]
        public int IdJob { get; set; }
    }

    public class SyncConfigurations
    {
        [PrimaryKey]
        public int Id { get; set; }
    }

    public class SyncHistory
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime Date { get; set; }
    }
}
