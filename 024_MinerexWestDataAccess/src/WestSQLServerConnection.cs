/*
 * Runs stored SQL commands against SQL Server for the connection layer. Each public method looks
 * up the SQL text by Guid through KnownCommands and binds parameters from parallel name and value
 * lists. It attaches the shared transaction when one is held, then runs the command as a
 * non-query, a scalar or an adapter fill. _connection and _transaction come from the base class
 * and persist across calls, while each call creates and disposes only its own SqlCommand. Lookup
 * errors and SQL errors are logged through DraftingLog with the key and every parameter, then
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.DataAccess.Sql;

namespace Minerex.West.DataAccess
{
    /// <summary>
    /// SQL Server flavour of WestConnection; here it overrides the parameter-list overloads and the
    /// connection factory.
    /// </summary>
    internal class WestSQLServerConnection : WestConnection
    {
        #region constructor

        internal WestSQLServerConnection(string connectionString)
            : base(connectionString)
        {

        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns the count from ExecuteNonQuery: rows changed for INSERT, UPDATE and DELETE, and
        /// -1 for statements such as DDL. Names and values are paired by index, so paramValues must
        /// be at least as long as paramNames. A shorter list ends in ArgumentOutOfRangeException,
        /// which neither catch below handles.
        /// </summary>
        public override int ExecuteKnownCommand(Guid commandKey, List<string> paramNames, List<object> paramValues)
        {
            int recordsAffected;
            EnsureConnectionExists();
            try
            {
                using (SqlCommand cmd = (SqlCommand)_connection.CreateCommand())
                {
                    // Opened explicitly because ExecuteNonQuery requires an open connection,
                    // unlike an adapter Fill.
                    OpenConnection();                    
                    cmd.CommandText = KnownCommands.Get(commandKey);
                    // With a null or empty name list the command runs without parameters and
                    // paramValues is not read.
                    if (paramNames != null && paramNames.Count > 0)
                    {
                        for (int i = 0; i < paramNames.Count; i++)
                        {
                            // Values are passed as given and AddWithValue infers each SqlDbType
                            // from the value's runtime type; SqlClient treats a null Value as not
                            // supplied, so SQL NULL needs DBNull.Value.
                            cmd.Parameters.AddWithValue(paramNames[i], paramValues[i]);
                        }
                    }
                    // SqlClient rejects a command on a connection with a pending local transaction
                    // unless the command's Transaction is set, so the shared transaction is
                    // attached whenever one is held.
                    if (_transaction != null)
                    {
                        cmd.Transaction = (SqlTransaction)_transaction;
                    }
                    recordsAffected = cmd.ExecuteNonQuery();
                }
            }                        
            catch (KeyNotFoundException exk)
            {
                // The log line carries the Guid and each pair, for example " name: @id val: 5;",
                // and the original exception is then rethrown.
                StringBuilder sb = new StringBuilder("Error when locating command: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: "+paramNames[i]+" val: "+paramValues[i]+";");
                    }
                }
                DraftingLog.Instance.LogError(sb.ToString(), exk);
                throw;
            }
            catch (SqlException ex)
            {
                // This message looks the SQL text up again by key, so the log shows the statement
                // rather than the Guid.
                StringBuilder sb = new StringBuilder("Error executing command: "+ KnownCommands.Get(commandKey));
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }
                DraftingLog.Instance.LogError(sb.ToString(), ex);
                throw;
            }

            return recordsAffected;
        }

        /// <summary>
        /// Returns the first column of the first row. The initial 0 is always replaced before a
        /// normal return, so an empty result gives null rather than 0, and a SQL NULL cell comes
        /// back as DBNull.Value.
        /// </summary>
        public override object ExecuteScalar(Guid commandKey, List<string> paramNames, List<object> paramValues)
        {
            object result = 0;
            EnsureConnectionExists();

            try
            {
                using (SqlCommand cmd = (SqlCommand)_connection.CreateCommand())
                {
                    // ExecuteScalar also needs an open connection, so the connection is opened
                    // before the command runs.
                    OpenConnection();
                    cmd.CommandText = KnownCommands.Get(commandKey);
                    if (paramNames != null && paramNames.Count > 0)
                    {
                        for (int i = 0; i < paramNames.Count; i++)
                        {
                            cmd.Parameters.AddWithValue(paramNames[i], paramValues[i]);
                        }
                    }
                    if (_transaction != null)
                    {
                        cmd.Transaction = (SqlTransaction)_transaction;
                    }

                    result = cmd.ExecuteScalar();
                }
            }
            catch (KeyNotFoundException exk)
            {
                StringBuilder sb = new StringBuilder("Error retrieving query for key: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }
                DraftingLog.Instance.LogError(sb.ToString(), exk);
                throw;
            }
            catch (SqlException ex)
            {
                // Unlike ExecuteKnownCommand, this SQL error message carries only the Guid, not
                // the SQL text.
                StringBuilder sb = new StringBuilder("Error executing command: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }
                DraftingLog.Instance.LogError(sb.ToString(), ex);

                throw ex;
            }

            return result;
        }

        /// <summary>
        /// No OpenConnection call is made because Fill opens the connection when it is closed and
        /// closes it again afterward; a connection that is already open is left open.
        /// </summary>
        public override DataTable GetDataTable(Guid commandKey, List<string> paramNames, List<object> paramValues)
        {
            DataTable dt = new DataTable();
            EnsureConnectionExists();

            try
            {
                using (SqlCommand cmd = (SqlCommand)_connection.CreateCommand())
                {
                    cmd.CommandText = KnownCommands.Get(commandKey);
                    if (paramNames != null && paramNames.Count > 0)
                    {
                        // Of these methods, only this one checks that the lists have equal length
                        // before binding. Two names with one value fail here rather than at index
                        // 1. This plain Exception is not caught below, so it propagates without
                        // being logged.
                        if (paramNames.Count != paramValues.Count)
                        {
                            throw new Exception("Sql parameter name count does not match value count.");
                        }
                        for (int i = 0; i < paramNames.Count; i++)
                        {
                            cmd.Parameters.AddWithValue(paramNames[i], paramValues[i]);
                        }
                    }
                    if (_transaction != null)
                    {
                        cmd.Transaction = (SqlTransaction)_transaction;
                    }

                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        // Fill adds one column per result column and one row per record; when the
                        // command returns several result sets, only the first goes into the table.
                        da.Fill(dt);
                    }
                }
            }
            catch (KeyNotFoundException exk)
            {
                StringBuilder sb = new StringBuilder("Error retrieving query for key: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }
                DraftingLog.Instance.LogError(sb.ToString(), exk);
                throw;
            }
            catch (SqlException ex)
            {
                StringBuilder sb = new StringBuilder("Error retrieving DataTable with command: "+KnownCommands.Get(commandKey));
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }
                DraftingLog.Instance.LogError(sb.ToString(), ex);
                throw;
            }

            return dt;
        }

        /// <summary>
        /// Follows the GetDataTable flow without the length check; Fill(DataSet) adds one table per
        /// result set, named Table, Table1 and so on.
        /// </summary>
        public override DataSet GetDataSet(Guid commandKey, List<string> paramNames, List<object> paramValues)
        {
            DataSet ds = new DataSet();
            EnsureConnectionExists();

            try
            {
                using (SqlCommand cmd = (SqlCommand)_connection.CreateCommand())
                {
                    cmd.CommandText = KnownCommands.Get(commandKey);
                    if (paramNames != null && paramNames.Count > 0)
                    {
                        for (int i = 0; i < paramNames.Count; i++)
                        {
                            cmd.Parameters.AddWithValue(paramNames[i], paramValues[i]);
                        }
                    }
                    if (_transaction != null)
                    {
                        cmd.Transaction = (SqlTransaction)_transaction;
                    }

                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        da.Fill(ds);
                    }
                }
            }
            catch (KeyNotFoundException exk)
            {
                StringBuilder sb = new StringBuilder("Error retrieving query for key: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }
                DraftingLog.Instance.LogError(sb.ToString(), exk);
                throw;
            }
            catch (SqlException ex)
            {
                // This message carries the Guid rather than the SQL text.
                StringBuilder sb = new StringBuilder("Error retrieving DataSet with command: " + commandKey);
                if (paramNames != null && paramNames.Count > 0)
                {
                    sb.Append(" with parameters: ");
                    for (int i = 0; i < paramNames.Count; i++)
                    {
                        sb.Append(" name: " + paramNames[i] + " val: " + paramValues[i] + ";");
                    }
                }
                DraftingLog.Instance.LogError(sb.ToString(), ex);
                throw ex;
            }

            return ds;
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Factory override returning a new, unopened SqlConnection built from _connectionString.
        /// </summary>
        protected override IDbConnection GetNewConnection()
        {
            return new SqlConnection(_connectionString);
        }

        #endregion


    }

}
