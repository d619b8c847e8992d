/*
 * Declares the two contracts the data layer exposes. One runs stored commands, keyed by Guid, over
 * a connection and returns counts, scalars, tables or data sets. The other creates, checks and
 * maintains the database and its tables.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Minerex.West.DataAccess
{
    public interface IWestConnectionObject
    {
        #region public methods
        void OpenConnection();
        void CloseConnection();

        int ExecuteKnownCommand(Guid commandKey);
        /// <summary>
        /// Parameter names and values are parallel lists paired by index; the SQL Server
        /// implementation needs at least one value per name.
        /// </summary>
        int ExecuteKnownCommand(Guid commandKey, List<string> paramNames, List<object> paramValues);

        object ExecuteScalar(Guid commandKey);
        object ExecuteScalar(Guid commandKey, List<string> paramNames, List<object> paramValues);

        DataTable GetDataTable(Guid commandKey);
        DataTable GetDataTable(Guid commandKey, List<string> paramNames, List<object> paramValues);

        DataSet GetDataSet(Guid commandKey);
        DataSet GetDataSet(Guid commandKey, List<string> paramNames, List<object> paramValues);

        /// <summary>
        /// The SQL Server connection enlists every command it runs in the held transaction when one
        /// is set.
        /// </summary>
        IDbTransaction GetTransaction();
        #endregion
    }

    public interface IWestDatabaseObject
    {
        #region public properties
        bool DatabaseExists
        {
            get;
        }


        #endregion

        #region public functions
        bool CreateDatabase();
        bool DeleteDatabase();        

        bool CreateSchema(string script);

        bool DeleteTable(string tableName);
        
        bool TableExists(string tableName);
      
        bool BackUpDatabase(string backupLocation);
        
        bool RestoreDatabase(string backupLocation);
        
        bool CompactDatabase();
        
        bool ShrinkDatabase();
        
        bool RepairDatabase();

        #endregion    
    }
}
