/*
 * Base class for database connection objects. Derived classes supply the concrete IDbConnection
 * through GetNewConnection and implement the parameterised command methods. The parameterless
 * overloads here forward to them with null name and value lists. OpenConnection, GetTransaction
 * and CloseConnection all work on the single lazily created connection and on the last transaction
 * started.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Minerex.West.DataAccess
{
    /// <summary>
    /// The shared part of the connection objects: one connection per object, built on first use by
    /// the derived class, opened on demand and kept open until CloseConnection.
    /// </summary>
    internal abstract class WestConnection : IWestConnectionObject
    {
        protected string _connectionString;
        protected WestDatabaseType _dbType;
        protected IDbConnection _connection;
        protected IDbTransaction _transaction;

        /// <summary>
        /// Uses SQLServer as the database type when none is given.
        /// </summary>
        internal WestConnection(string connectionString)
            : this(connectionString, WestDatabaseType.SQLServer)
        { }

        internal WestConnection(string connectionString, WestDatabaseType dbType)
        {
            _connectionString = connectionString;
            _dbType = dbType;
        }

        protected abstract IDbConnection GetNewConnection();

        protected void EnsureConnectionExists()
        {
            if (_connection == null)
                _connection = GetNewConnection();
        }

        public void OpenConnection()
        {
            EnsureConnectionExists();
            // Open is called for any state other than Open, so calling this repeatedly on an open
            // connection does nothing.
            if (_connection.State != ConnectionState.Open)
                _connection.Open();
        }

        public void CloseConnection()
        {
            if (_connection != null && _connection.State != ConnectionState.Closed)
                _connection.Close();
            // The transaction reference is dropped even when the connection was already closed;
            // the transaction is neither committed nor rolled back here.
            _transaction = null;
        }

        public IDbTransaction GetTransaction()
        {
            // BeginTransaction needs an open connection, so the connection is opened first. Each
            // call starts a new transaction and overwrites the stored one.
            OpenConnection();
            return _transaction = _connection.BeginTransaction();
        }

        public int ExecuteKnownCommand(Guid commandKey) { return ExecuteKnownCommand(commandKey, null, null); }
        public abstract int ExecuteKnownCommand(Guid commandKey, List<string> paramNames, List<object> paramValues);

        public object ExecuteScalar(Guid commandKey) { return ExecuteScalar(commandKey, null, null); }
        public abstract object ExecuteScalar(Guid commandKey, List<string> paramNames, List<object> paramValues);

        public DataTable GetDataTable(Guid commandKey) { return GetDataTable(commandKey, null, null); }
        public abstract DataTable GetDataTable(Guid commandKey, List<string> paramNames, List<object> paramValues);

        public DataSet GetDataSet(Guid commandKey) { return GetDataSet(commandKey, null, null); }
        public abstract DataSet GetDataSet(Guid commandKey, List<string> paramNames, List<object> paramValues);
    }
}
