/*
 * Chooses a database object implementation for a configured database type. The constructor stores
 * the type and connection string, and each call to GetDatabaseObject builds a new
 * WestSQLCompactDatabase or WestSQLServerDatabase from them.
 */
using System;

namespace Minerex.West.DataAccess
{
    public class WestDatabaseFactory
    {
        private WestDatabaseType _dbType;
        private string _connectionString;

        public WestDatabaseFactory(WestDatabaseType databaseType, string connectionString)
        {
            // Only an exactly empty string is refused here, so a null connection string passes and
            // is stored.
            if (connectionString == string.Empty)
            {
                throw new Exception("Connection string not specified");
            }

            _dbType = databaseType;
            _connectionString = connectionString;
        }

        public IWestDatabaseObject GetDatabaseObject()
        {
            switch (_dbType)
            {
                case WestDatabaseType.SQLServerCompact:
                    return new WestSQLCompactDatabase(_connectionString);
                // Express and full SQL Server share one implementation.
                case WestDatabaseType.SQLServerExpress:
                case WestDatabaseType.SQLServer:
                    return new WestSQLServerDatabase(_connectionString);
                default:
                    throw new Exception("Database type unknown");
            }
        }
    }
}
