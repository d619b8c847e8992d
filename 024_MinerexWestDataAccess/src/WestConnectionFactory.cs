using System;

namespace Minerex.West.DataAccess
{
    #region WestConnectionFactory

    /// <summary>
    /// Maps a database type to its connection class. SQLServerExpress and SQLServer share one
    /// implementation.
    /// </summary>
    public class WestConnectionFactory
    {
        #region Interface methods

        public IWestConnectionObject GetConnectionObject(WestDatabaseType dbType, string connectionString)
        {
            switch (dbType)
            {
                case WestDatabaseType.SQLServerCompact:
                    // Only the compact connection is also given the database type.
                    return new WestSQLCompactConnection(connectionString, dbType);                    
                case WestDatabaseType.SQLServerExpress:
                case WestDatabaseType.SQLServer:
                    return new WestSQLServerConnection(connectionString);
                default:
                    // Also reached for any integer cast to WestDatabaseType that matches no case,
                    // since an enum value is not limited to its declared names.
                    throw new Exception("Database type unknown");
            }
        }
        #endregion
    }
    #endregion

    #region DatabaseNotFoundException

    /// <summary>
    /// Raised as a DataException, so handlers for System.Data.DataException also catch it.
    /// </summary>
    public class DatabaseNotFoundException : System.Data.DataException
    {

        #region Private variables

        private int _errorCode;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="ex">The ex.</param>
        public DatabaseNotFoundException(string message, Exception ex)
            : this(message, ex, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="ex">The ex.</param>
        /// <param name="errorCode">The error code.</param>
        public DatabaseNotFoundException(string message, Exception ex, int errorCode)
            : base(message, ex)
        {
            _errorCode = errorCode;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Code for the exception, which can be used to determine the error
        /// </summary>
        /// <value>The error code.</value>
        public int ErrorCode
        {
            get { return _errorCode; }
            // Settable after construction, so the code can be changed after the exception is
            // created.
            set { _errorCode = value; }
        }
        #endregion
    }
    #endregion
}
