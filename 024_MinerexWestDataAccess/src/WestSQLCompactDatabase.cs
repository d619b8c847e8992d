/*
 * Manages one SQL Server Compact database file, named by the Data Source entry of the connection
 * string. Construction tries an in-place engine upgrade. File checks, creation, deletion,
 * copy-based backup and restore, and engine maintenance all work on the path the connection object
 * reports. Schema scripts are split into GO-separated batches and run in order on one open
 * connection, with create, update and drop batches skipped according to a live list of table
 * names. A per-instance lock keeps the file and script operations from running at the same time.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DataAccess
{
    internal class WestSQLCompactDatabase : WestDatabase
    {
        #region Constructors

        /// <summary>
        /// An upgrade failure is logged and swallowed, so the object is still built when the file
        /// is missing or cannot be upgraded.
        /// </summary>
        internal WestSQLCompactDatabase(string connectionString)
            : base(connectionString)
        {
            SqlCeEngine engine = new SqlCeEngine(connectionString);

            try
            {
                engine.Upgrade(connectionString);
            }
            catch (SqlCeException ex)
            {
                DraftingLog.Instance.LogError("Error upgrading Database.", ex);
            }
        }

        #endregion

        #region IWestDatabase Implementation

        /// <summary>
        /// Guards create, delete, backup, restore, compact, shrink, repair and script runs.
        /// DatabaseExists and TableExists do not take it.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// Reads the file path from the connection object without opening it, so the result depends
        /// only on whether that file is on disk.
        /// </summary>
        public override bool DatabaseExists
        {
            get
            {
                bool dbExists = false;
                if (_connectionString.Length > 0)
                {
                    try
                    {
                        using (SqlCeConnection conn = new SqlCeConnection(_connectionString))
                        {
                            if (File.Exists(conn.Database))
                                dbExists = true;
                        }
                    }
                    catch (Exception e)
                    {
                        DraftingLog.Instance.LogError("Error checking DatabaseExists.", e);
                        throw e;
                    }
                }

                return dbExists;
            }
        }

        /// <summary>
        /// Returns true at once when the file already exists. Otherwise it makes the folder,
        /// creates the file through the engine, and logs and rethrows any failure.
        /// </summary>
        public override bool CreateDatabase()
        {
            lock (_lock)
            {
                bool created = false;
                if (!DatabaseExists)
                {
                    if (EnsureDBPathExists())
                    {
                        try
                        {
                            using (SqlCeEngine engine = new SqlCeEngine(_connectionString))
                            {
                                engine.CreateDatabase();
                            }
                            created = true;
                        }
                        catch (Exception e)
                        {
                            DraftingLog.Instance.LogError("Error trying to create database.", e);
                            throw e;
                        }
                    }
                    else
                    {
                        throw new Exception("Could not create path to database");
                    }
                }
                else
                {
                    return true;
                }
                return created;
            }
        }

        /// <summary>
        /// Returns true whether or not a file was there to delete. Failures are logged and
        /// rethrown.
        /// </summary>
        public override bool DeleteDatabase()
        {
            lock (_lock)
            {
                try
                {
                    using (SqlCeConnection conn = new SqlCeConnection(_connectionString))
                    {
                        if (File.Exists(conn.Database))
                        {
                            File.Delete(conn.Database);
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    DraftingLog.Instance.LogError("Error trying to delete database.", e);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Creates the database first if its file is absent. The result comes from RunScript, which
        /// returns true or throws.
        /// </summary>
        public override bool CreateSchema(string script)
        {
            bool ran = false;
            EnsureDataBaseExists();
            ran = RunScript(script);
            return ran;
        }

        /// <summary>
        /// An absent table counts as success. The DROP statement then goes through RunScript, which
        /// treats it as a delete batch and checks its name against the table list once more.
        /// </summary>
        public override bool DeleteTable(string tableName)
        {
            if (!TableExists(tableName))
                return true;
            string script = "DROP TABLE " + tableName;
            return RunScript(script);
        }

        /// <summary>
        /// Opens a connection, so this fails when the database file does not exist. Contains
        /// compares each row value by object equality, which needs an exact, case-sensitive match:
        /// "docs" does not match a table named "Docs".
        /// </summary>
        public override bool TableExists(string tableName)
        {
            using (SqlCeConnection conn = new SqlCeConnection(_connectionString))
            {
                using (SqlCeCommand cmd = new SqlCeCommand())
                {
                    cmd.Connection = conn;
                    conn.Open();
                    using (DataTable dt = GetExistingTables(cmd))
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (dt.Rows[i].ItemArray.Contains(tableName))
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the database file into backupLocation under its own file name, overwriting any
        /// earlier copy. A missing database still returns true. Unlike restore, errors are logged
        /// and turned into false instead of rethrown.
        /// </summary>
        public override bool BackUpDatabase(string backupLocation)
        {
            lock (_lock)
            {
                try
                {
                    using (SqlCeConnection conn = new SqlCeConnection(_connectionString))
                    {
                        string dataBasePath = conn.Database;
                        if (File.Exists(dataBasePath))
                        {
                            // For a database at D:\store\west.sdf this gives west.sdf, so the copy
                            // goes to backupLocation\west.sdf. A path with no backslash keeps its
                            // whole text.
                            string dbName = dataBasePath.Substring(dataBasePath.LastIndexOf('\\') + 1);
                            File.Copy(dataBasePath, Path.Combine(backupLocation, dbName), true);
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    DraftingLog.Instance.LogError("Error trying to back up database.", e);
                }

                return false;
            }
        }

        /// <summary>
        /// Only overwrites a database file that already exists. With no current file, nothing is
        /// copied and true is returned. Copy errors are logged and rethrown.
        /// </summary>
        public override bool RestoreDatabase(string backupLocation)
        {
            lock (_lock)
            {
                try
                {
                    using (SqlCeConnection conn = new SqlCeConnection(_connectionString))
                    {
                        string dataBasePath = conn.Database;
                        if (File.Exists(dataBasePath))
                        {
                            string dbName = dataBasePath.Substring(dataBasePath.LastIndexOf('\\') + 1);
                            File.Copy(Path.Combine(backupLocation, dbName), dataBasePath, true);
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    DraftingLog.Instance.LogError("Error trying to restore database.", e);
                    throw e;
                }
            }
        }

        /// <summary>
        /// Returns false when the file is missing or compaction fails. The existence check happens
        /// outside the lock.
        /// </summary>
        public override bool CompactDatabase()
        {
            if (DatabaseExists)
            {
                try
                {
                    lock (_lock)
                    {
                        using (SqlCeEngine engine = new SqlCeEngine(_connectionString))
                        {
                            engine.Compact(null);
                        }
                        return true;
                    }
                }
                catch (Exception e)
                {
                    DraftingLog.Instance.LogError("Error trying to compact database.", e);
                }
            }
            return false;
        }

        public override bool ShrinkDatabase()
        {
            if (DatabaseExists)
            {
                try
                {
                    lock (_lock)
                    {
                        using (SqlCeEngine engine = new SqlCeEngine(_connectionString))
                        {
                            engine.Shrink();
                        }
                        return true;
                    }
                }
                catch (Exception e)
                {
                    DraftingLog.Instance.LogError("Error trying to shrink database.", e);
                }
            }
            return false;
        }

        /// <summary>
        /// Repairs only when Verify reports a problem, dropping corrupted rows. It returns true
        /// whether or not a repair was needed, and false when the file is missing or an error is
        /// logged.
        /// </summary>
        public override bool RepairDatabase()
        {
            if (DatabaseExists)
            {
                try
                {
                    lock (_lock)
                    {
                        using (SqlCeEngine engine = new SqlCeEngine(_connectionString))
                        {
                            if (!engine.Verify())
                            {
                                engine.Repair(null, RepairOption.DeleteCorruptedRows);
                            }
                        }
                        return true;
                    }
                }
                catch (Exception e)
                {
                    DraftingLog.Instance.LogError("Error trying to repair database.", e);
                }
            }
            return false;
        }

        #endregion

        #region Private Implementation
        private void EnsureDataBaseExists()
        {
            if (!DatabaseExists)
            {
                CreateDatabase();
            }
        }

        /// <summary>
        /// CreateDirectory also makes any missing parent folders.
        /// </summary>
        private bool EnsureDBPathExists()
        {
            string path = ParseOutPath(_connectionString);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return true;
        }

        /// <summary>
        /// Returns the folder named by the Data Source entry. For "Data
        /// Source=C:\Data\West.sdf;Password=x", the entry loses everything from its last backslash,
        /// giving "Data Source=C:\Data", and then everything up to the "=", giving "C:\Data". A
        /// source with no backslash yields ".". With no Data Source entry, the whole connection
        /// string is returned.
        /// </summary>
        private string ParseOutPath(string connectionString)
        {
            string conn = connectionString;

            string[] cmds = conn.Split(';');
            for (int i = 0; i < cmds.Length; i++)
            {
                if (cmds[i].Contains("Data Source"))
                {
                    string source = cmds[i].Trim();
                    int sep = source.LastIndexOf('\\');
                    if (sep < 0)
                    {
                        conn = ".";
                        break;
                    }
                    conn = source.Remove(sep);
                    conn = conn.Substring(conn.IndexOf('=') + 1);
                    break;
                }
            }
            return conn;
        }

        /// <summary>
        /// The table list is read before any batch runs and again after each create batch, so a
        /// table created earlier in the same script is seen by later checks. Create batches are
        /// skipped when the table exists, Update and Delete batches are skipped when it is absent,
        /// and all others run.
        /// </summary>
        private bool RunScript(string script)
        {
            lock (_lock)
            {
                // The splitter drops only empty pieces, so whitespace-only batches reach the
                // length check further down.
                string[] cmds = ParseScriptToCommands(script);
                bool run = true;
                using (SqlCeConnection conn = new SqlCeConnection(_connectionString))
                {
                    using (SqlCeCommand cmd = new SqlCeCommand())
                    {
                        cmd.Connection = conn;
                        conn.Open();
                        using (DataTable dt = GetExistingTables(cmd))
                        {
                            foreach (string sql in cmds)
                            {
                                // Reset for each batch, so a skip decided for one batch never
                                // carries over to the next.
                                run = true;
                                TableAction action = GetTableAction(sql);
                                switch (action)
                                {
                                    case TableAction.Create:
                                        run = !TableExists(sql, dt);
                                        break;
                                    case TableAction.Update:
                                    case TableAction.Delete:
                                        run = TableExists(sql, dt);
                                        break;
                                }
                                if (run)
                                {
                                    try
                                    {
                                        // Skips batches that hold only whitespace, such as the
                                        // text between two GO lines.
                                        if (sql.Trim().Length > 0)
                                        {
                                            cmd.CommandText = sql;
                                            cmd.ExecuteNonQuery();

                                            // Only create batches refresh the list. Tables removed
                                            // by a drop batch stay in the list for the rest of the
                                            // script.
                                            if (action == TableAction.Create)
                                            {
                                                using (DataTable refreshed = GetExistingTables(cmd))
                                                {
                                                    // Refills the existing table instead of replacing
                                                    // it, so the instance held by the using block and
                                                    // read by later checks stays current.
                                                    dt.Clear();
                                                    dt.Merge(refreshed);
                                                }
                                            }
                                        }
                                    }
                                    catch (SqlCeException e)
                                    {
                                        // No transaction wraps the batches, so batches that ran
                                        // before the failing one stay applied when this exception
                                        // is thrown.
                                        string err = string.Format("Unable to run Script.  Failed at {0}", sql);
                                        DraftingLog.Instance.LogError(err, e);
                                        throw new Exception(err, e);
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Overwrites the command's text, so each caller sets CommandText again before running
        /// anything else on the same command. The returned table has a single TABLE_NAME column and
        /// is disposed by the caller.
        /// </summary>
        private DataTable GetExistingTables(SqlCeCommand cmd)
        {
            // retrieve list of user tables
            cmd.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";

            DataTable dt = new DataTable();
            using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(cmd))
            {

                adapter.Fill(dt);
            }
            return dt;
        }

        #endregion
    }
}
