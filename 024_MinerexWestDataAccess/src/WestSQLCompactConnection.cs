/*
 * Runs parameterized SQL against a SQL Server Compact database, taking each statement's text from
 * KnownCommands by a Guid key. Each of the four execution methods first calls the base class's
 * EnsureConnectionExists and then builds a SqlCeCommand on the shared _connection. It binds the
 * parameter names and values pairwise by index and then executes the command as a non-query, as a
 * scalar, or through an adapter that fills a DataTable or a DataSet. A missing key or an engine
 * error is logged to DraftingLog along with every name/value pair and then rethrown.
 * GetNewConnection supplies the concrete SqlCeConnection built from the stored connection string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlServerCe;
using Minerex.West.DataAccess.Sql;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DataAccess
{
    /// <summary>
    /// SQL Server Compact implementation of WestConnection, overriding the query methods and the
    /// connection factory.
    /// </summary>
    internal class WestSQLCompactConnection : WestConnection
    {
        internal WestSQLCompactConnection(string connectionString)
            :
            base(connectionString)
        { }

        /// <summary>
        /// Same as the single-argument constructor but also hands the database type to the base
        /// class.
        /// </summary>
        internal WestSQLCompactConnection(string connectionString, WestDatabaseType dbType)
            : base(connectionString, dbType)
        { }

        /// <summary>
        /// Returns the affected-row count reported by ExecuteNonQuery. paramValues is indexed by
        /// paramNames' positions, so it must hold at least as many items; extra values are ignored.
        /// </summary>
        public override int ExecuteKnownCommand(Guid commandKey, List<string> paramNames, List<object> paramValues)
        {
            int result;

            try
            {
                this.EnsureConnectionExists();

                using (SqlCeCommand command = (SqlCeCommand)_connection.CreateCommand())
                {
                    // The connection is opened explicitly here because ExecuteNonQuery, unlike an
                    // adapter's Fill, needs an open connection.
                    this.OpenConnection();

                    command.CommandText = KnownCommands.Get(commandKey);
                    // A null or empty name list sends the command with no parameters, and
                    // paramValues is then never read.
                    if (paramNames != null && paramNames.Count > 0)
                    {
                        for (int i = 0; i < paramNames.Count; i++)
                        {
                            command.Parameters.AddWithValue(paramNames[i], paramValues[i]);
                        }
                    }

                    result = command.ExecuteNonQuery();
                }
            }
            catch (KeyNotFoundException knfex)
            {
                // With names ["@id","@name"] and values [5,"x"], the message ends " with
                // parameters:  name: @id val: 5; name: @name val: x;". A null value concatenates
                // as an empty string.
                StringBuilder sb = new StringBuilder("Error executing command with key: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }

                DraftingLog.Instance.LogError(sb.ToString(), knfex);
                // A bare throw rethrows the original exception with its stack trace intact, so
                // callers still see the KeyNotFoundException.
                throw;
            }
            catch (SqlCeException sqlEx)
            {
                // Because the key already resolved, this message logs the SQL text itself rather
                // than the Guid.
                StringBuilder sb = new StringBuilder("Error executing command: " + KnownCommands.Get(commandKey));
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }

                DraftingLog.Instance.LogError(sb.ToString(), sqlEx);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns whatever SqlCeCommand.ExecuteScalar yields, the first column of the first row,
        /// with the same binding and open sequence as ExecuteKnownCommand.
        /// </summary>
        public override object ExecuteScalar(Guid commandKey, List<string> paramNames, List<object> paramValues)
        {
            object result;

            try
            {
                this.EnsureConnectionExists();

                using (SqlCeCommand command = (SqlCeCommand)_connection.CreateCommand())
                {
                    this.OpenConnection();

                    command.CommandText = KnownCommands.Get(commandKey);
                    if (paramNames != null && paramNames.Count > 0)
                    {
                        for (int i = 0; i < paramNames.Count; i++)
                        {
                            command.Parameters.AddWithValue(paramNames[i], paramValues[i]);
                        }
                    }

                    result = command.ExecuteScalar();
                }
            }
            catch (KeyNotFoundException knfex)
            {
                StringBuilder sb = new StringBuilder("Error executing command with key: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }

                DraftingLog.Instance.LogError(sb.ToString(), knfex);
                throw;
            }
            catch (SqlCeException sqlEx)
            {
                // Unlike ExecuteKnownCommand, this branch logs the Guid key rather than the SQL
                // text.
                StringBuilder sb = new StringBuilder("Error executing command: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }

                DraftingLog.Instance.LogError(sb.ToString(), sqlEx);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns a DataTable filled from the command's result. The connection is not opened here
        /// because Fill opens a closed connection itself and restores its state afterwards.
        /// </summary>
        public override DataTable GetDataTable(Guid commandKey, List<string> paramNames, List<object> paramValues)
        {
            DataTable table = new DataTable();

            // This call sits outside the try, so its failures bypass the logging below.
            this.EnsureConnectionExists();

            try
            {
                using (SqlCeCommand command = (SqlCeCommand)_connection.CreateCommand())
                {
                    command.CommandText = KnownCommands.Get(commandKey);
                    if (paramNames != null && paramNames.Count > 0)
                    {
                        // Only this method checks that the counts match, and it does so before any
                        // parameter is added. With 2 names and 1 value it throws a plain
                        // Exception, which neither catch block handles, so nothing is logged.
                        if (paramNames.Count != paramValues.Count)
                        {
                            throw new Exception("Sql parameter name count does not match value count.");
                        }

                        for (int i = 0; i < paramNames.Count; i++)
                        {
                            command.Parameters.AddWithValue(paramNames[i], paramValues[i]);
                        }
                    }
                    // The adapter wraps the already-configured command, so the bound parameters
                    // and text are reused for Fill.
                    using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(command))
                    {
                        adapter.Fill(table);
                    }
                }
            }
            catch (KeyNotFoundException knfex)
            {
                StringBuilder sb = new StringBuilder("Error executing command with key: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }

                DraftingLog.Instance.LogError(sb.ToString(), knfex);
                throw;
            }
            catch (SqlCeException sqlEx)
            {
                StringBuilder sb = new StringBuilder("Error retrieving DataTable with command: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }

                DraftingLog.Instance.LogError(sb.ToString(), sqlEx);

                // Only these two native error codes are converted into DatabaseNotFoundException,
                // which carries the code. Every other SqlCeException is rethrown unchanged after
                // logging.
                if (sqlEx.NativeError == 25009 || sqlEx.NativeError == 25046)
                {
                    throw new DatabaseNotFoundException(sqlEx.Message, sqlEx, sqlEx.NativeError);
                }
                else
                {
                    throw;
                }
            }

            return table;
        }

        /// <summary>
        /// Fills a DataSet rather than a single table, so each result set returned by the command
        /// becomes its own table. It has no count check: fewer values than names fails with an
        /// index error that is not caught here.
        /// </summary>
        public override DataSet GetDataSet(Guid commandKey, List<string> paramNames, List<object> paramValues)
        {
            DataSet ds = new DataSet();

            this.EnsureConnectionExists();

            try
            {
                using (SqlCeCommand command = (SqlCeCommand)_connection.CreateCommand())
                {
                    command.CommandText = KnownCommands.Get(commandKey);
                    if (paramNames != null && paramNames.Count > 0)
                    {
                        for (int i = 0; i < paramNames.Count; i++)
                        {
                            command.Parameters.AddWithValue(paramNames[i], paramValues[i]);
                        }
                    }

                    using (SqlCeDataAdapter adapter = new SqlCeDataAdapter(command))
                    {
                        // Fill manages the connection's open and close itself, as in GetDataTable.
                        adapter.Fill(ds);
                    }
                }
            }
            catch (KeyNotFoundException knfex)
            {
                StringBuilder sb = new StringBuilder("Error executing command with key: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }

                DraftingLog.Instance.LogError(sb.ToString(), knfex);
                throw;
            }
            catch (SqlCeException sqlEx)
            {
                StringBuilder sb = new StringBuilder("Error retrieving DataSet with command: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }

                DraftingLog.Instance.LogError(sb.ToString(), sqlEx);
                throw;
            }

            return ds;
        }

        /// <summary>
        /// Factory override that creates a new, unopened SqlCeConnection from the connection string
        /// held by the base class.
        /// </summary>
        protected override IDbConnection GetNewConnection()
        {
            return new SqlCeConnection(_connectionString);
        }
    }
}
