/*
 * Manages a SQL Server database's lifecycle and schema. The constructor derives a second
 * connection string pointing at master. The existence check, CREATE DATABASE and DROP DATABASE run
 * over master, while table checks, table drops and schema scripts run against the database named
 * in the original string. CreateSchema creates the database when it is missing. RunScript then
 * executes the script command by command, skipping creates for tables already present and updates
 * or deletes for absent tables. Backup, restore, compact, shrink and repair throw
 * NotImplementedException.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DataAccess
{
    internal class WestSQLServerDatabase : WestDatabase
    {
        #region const

        /// <summary>
        /// Only the existence check binds the name as a parameter. CREATE and DROP cannot take a
        /// parameter for a database name, so string.Format puts it into {0}, giving for example
        /// "CREATE DATABASE Sales".
        /// </summary>
        private static string SQL_DB_EXISTS = "select * from sys.databases where name = @dbName";
        private static string SQL_DB_CREATE = "CREATE DATABASE {0}";
        private static string SQL_DB_DELETE = "DROP DATABASE {0}";

        #endregion        

        #region member

        /// <summary>
        /// Instance lock that lets only one RunScript run at a time on this object; other instances
        /// are not blocked by it.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Master string built from this instance's own connection string.
        /// </summary>
        private string _masterConnectionString = string.Empty;

        #endregion

        #region ctor

        /// <summary>
        /// Needs a parseable connection string, because SqlConnection and
        /// SqlConnectionStringBuilder both throw ArgumentException on a malformed one.
        /// </summary>
        internal WestSQLServerDatabase(string connectionString)
            : base(connectionString)
        {
            using (SqlConnection cn = new SqlConnection(_connectionString))
            {
                string dbName = cn.Database;
                // Only the initial catalog is switched to master; server, user and password are
                // kept as given.
                SqlConnectionStringBuilder masterBuilder = new SqlConnectionStringBuilder(connectionString);
                masterBuilder.InitialCatalog = "Master";
                _masterConnectionString = masterBuilder.ConnectionString;
            }
        }

        #endregion

        #region public properties

        public override bool DatabaseExists
        {
            get
            {
                bool doesExist = false;

                if (!string.IsNullOrEmpty(_masterConnectionString) && !string.IsNullOrEmpty(_connectionString))
                {
                    try
                    {
                        using (SqlConnection cn = new SqlConnection(_connectionString))
                        {
                            string dbName = cn.Database;

                            // ConnectionString can be reassigned only while the connection is
                            // closed, so the name is read and the string switched before Open.
                            cn.ConnectionString = _masterConnectionString;
                            cn.Open();
                            using (SqlDataAdapter da = new SqlDataAdapter(SQL_DB_EXISTS, cn))
                            {
                                da.SelectCommand.Parameters.AddWithValue("@dbName", dbName);
                                using (DataTable dt = new DataTable())
                                {
                                    da.Fill(dt);
                                    if (dt.Rows.Count > 0)
                                    {
                                        doesExist = true;
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including an unreachable server, is logged and rethrown
                        // rather than reported as false.
                        DraftingLog.Instance.LogError("Error checking DatabaseExists.", ex);
                        throw ex;
                    }
                }
                return doesExist;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns true at once when the database already exists, so a second call runs no SQL.
        /// Otherwise it creates the database through master and returns true, or logs and rethrows
        /// the failure.
        /// </summary>
        public override bool CreateDatabase()
        {
            bool wasCreated = false;
            // DatabaseExists opens its own master connection and can throw here, outside the try
            // below.
            if (!DatabaseExists)
            {
                try
                {
                    using (SqlConnection cn = new SqlConnection(_connectionString))
                    {
                        string strCreate = string.Format(SQL_DB_CREATE, cn.Database);

                        cn.ConnectionString = _masterConnectionString;
                        cn.Open();

                        using (SqlCommand cmd = new SqlCommand(strCreate, cn))
                        {
                            cmd.ExecuteNonQuery();

                            wasCreated = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DraftingLog.Instance.LogError("Error trying to create database.", ex);
                    throw ex;
                }
            }
            else
            {
                return true;
            }

            return wasCreated;
        }

        /// <summary>
        /// Mirror of CreateDatabase: returns true when the database is already absent, otherwise
        /// drops it through master. DROP DATABASE fails while other sessions are using the
        /// database, and that error is logged and rethrown.
        /// </summary>
        public override bool DeleteDatabase()
        {
            bool wasDeleted = false;
            if (DatabaseExists)
            {
                try
                {
                    using (SqlConnection cn = new SqlConnection(_connectionString))
                    {
                        string strDelete = string.Format(SQL_DB_DELETE, cn.Database);

                        cn.ConnectionString = _masterConnectionString;
                        cn.Open();

                        using (SqlCommand cmd = new SqlCommand(strDelete, cn))
                        {
                            cmd.ExecuteNonQuery();

                            wasDeleted = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    DraftingLog.Instance.LogError("Error trying to delete database.", ex);
                    throw ex;
                }
            }
            else
            {
                return true;
            }

            return wasDeleted;
        }

        /// <summary>
        /// Creates the database first when needed, then runs the script; the result is true or an
        /// exception, since RunScript returns true whenever it finishes.
        /// </summary>
        public override bool CreateSchema(string script)
        {
            bool wasCreated = false;
            EnsureDataBaseExists();

            wasCreated = RunScript(script);

            return wasCreated;
        }

        /// <summary>
        /// Removes Table from existing Database
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override bool DeleteTable(string tableName)
        {
            // The name is concatenated as written, so it must already be a valid identifier such
            // as dbo.Items or [Order Lines]. The drop runs against the target database, and the
            // method returns true without any SQL when that database is missing. Errors here are
            // neither caught nor logged.
            string strDrop = "DROP TABLE " + tableName;
            bool wasDeleted = false;

            if (DatabaseExists)
            {
                using (SqlConnection cn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(strDrop, cn))
                    {
                        cn.Open();
                        cmd.ExecuteNonQuery();
                        wasDeleted = true;
                    }
                }

            }
            else
            {
                return true;
            }

            return wasDeleted;
        }

        //http://stackoverflow.com/questions/6615494/in-microsoft-sql-azure-is-there-a-way-to-check-the-existence-of-a-table               
        public override bool TableExists(string tableName)
        {
            bool tableExists = false;

            // Only base tables count, so views are excluded, and the name match ignores schema.
            // The IF returns the text 'true' or 'false', which Convert.ToBoolean turns into the
            // result. Unlike DeleteTable, this does not check DatabaseExists first, so a missing
            // database makes Open throw.
            string strTableCheckCommand =
                "IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE='BASE TABLE'" +
                "AND TABLE_NAME=@tableName) SELECT 'true' ELSE SELECT 'false'";

            using (SqlConnection cn = new SqlConnection(_connectionString))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    cmd.CommandText = strTableCheckCommand;
                    // A null name is sent as DBNull; TABLE_NAME = NULL is never true, so the check
                    // yields false.
                    cmd.Parameters.AddWithValue("@tableName", (object)tableName ?? DBNull.Value);

                    cn.Open();

                    tableExists = Convert.ToBoolean(cmd.ExecuteScalar());
                }
            }

            return tableExists;
        }

        /// <summary>
        /// All five maintenance operations throw NotImplementedException for SQL Server, so callers
        /// going through IWestDatabaseObject get an exception rather than false.
        /// </summary>
        public override bool BackUpDatabase(string backupLocation)
        {
            throw new NotImplementedException("Not implemented for SQL Server");
        }

        public override bool RestoreDatabase(string backupLocation)
        {
            throw new NotImplementedException("Not implemented for SQL Server");
        }

        public override bool CompactDatabase()
        {
            throw new NotImplementedException("Not implemented for SQL Server");
        }

        public override bool ShrinkDatabase()
        {
            throw new NotImplementedException("Not implemented for SQL Server");
        }

        public override bool RepairDatabase()
        {
            throw new NotImplementedException("Not implemented for SQL Server");
        }

        #endregion

        #region private methods

        /// <summary>
        /// CreateDatabase repeats the existence check, so a missing database is looked up twice on
        /// this path.
        /// </summary>
        private void EnsureDataBaseExists()
        {
            if (!DatabaseExists)
            {
                CreateDatabase();
            }
        }

        /// <summary>
        /// Runs every command returned by ParseScriptToCommands on one open connection and one
        /// reused SqlCommand while holding _lock. No transaction wraps the commands, so those that
        /// ran before a failure stay applied.
        /// </summary>
        private bool RunScript(string script)
        {
            bool response = false;

            lock (_lock)
            {
                string[] sqljobs = ParseScriptToCommands(script);

                bool doSQLEval = true;

                using (SqlConnection cn = new SqlConnection(_connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand())
                    {
                        cmd.Connection = cn;
                        cn.Open();

                        // The table list is read before any batch runs and read again after each
                        // create batch, so tables created earlier in the script are seen later.
                        using (DataTable existingTables = GetExistingTables(cmd))
                        {
                            foreach (string sql in sqljobs)
                            {
                                doSQLEval = true;

                                // GetTableAction and TableExists(sql, existingTables) classify
                                // each command against the cached list. Creates run only for
                                // absent tables, updates and deletes only for present ones, and
                                // any other action always runs. For example, a script that creates
                                // Items twice runs the first create and skips the second.
                                TableAction action = GetTableAction(sql);
                                switch (action)
                                {
                                    case TableAction.Create:
                                        doSQLEval = (! TableExists(sql, existingTables));
                                        break;
                                    case TableAction.Update:
                                    case TableAction.Delete:
                                        doSQLEval = (TableExists(sql, existingTables));
                                        break;
                                    default:
                                        break;
                                }
                                if (doSQLEval)
                                {
                                    try
                                    {
                                        // Blank or whitespace-only commands send nothing to the
                                        // server.
                                        if (sql.Trim().Length > 0)
                                        {
                                            cmd.CommandText = sql;
                                            cmd.ExecuteNonQuery();

                                            if (action == TableAction.Create)
                                            {
                                                using (DataTable refreshedTables = GetExistingTables(cmd))
                                                {
                                                    // Clearing and merging keeps the same DataTable
                                                    // instance that the loop and its using block hold,
                                                    // instead of replacing the reference.
                                                    existingTables.Clear();
                                                    existingTables.Merge(refreshedTables);
                                                }
                                            }
                                        }
                                    }
                                    catch (SqlException ex)
                                    {
                                            // Only SqlException is wrapped. The message names the
                                            // failing command, for example "Unable to run Script.
                                            // Failed at CREATE TABLE Items (...)", and the
                                            // original is kept as InnerException. Other exception
                                            // types pass out unwrapped and unlogged.
                                            string message = String.Format("Unable to run Script.  Failed at {0}", sql);
                                            DraftingLog.Instance.LogError(message, ex);
                                            throw new Exception(message, ex);
                                    }
                                }
                            }

                        }
                    }
                }

                // Reached only when every command ran or was skipped, so RunScript either returns
                // true or throws.
                response = true;
            }

            return response;
        }

        /// <summary>
        /// Overwrites the shared command's CommandText; RunScript sets the text again before each
        /// command, so the query does not carry into the next statement. INFORMATION_SCHEMA.TABLES
        /// lists views as well as tables, and only names are read, so a same-named table in another
        /// schema also counts.
        /// </summary>
        private DataTable GetExistingTables(SqlCommand cmd)
        {
            cmd.CommandText = String.Format("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES");
            DataTable existingTables = new DataTable();

            using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
            {
                adapter.Fill(existingTables);
            }

            return existingTables;
        }
        
        #endregion

    }
}
