// Stand-in for SQL Server Compact (System.Data.SqlServerCe): the same classes handing on to SQLite (Mono.Data.Sqlite).
// The T-SQL the product sends is translated: TOP (n) -> LIMIT n, INFORMATION_SCHEMA.TABLES -> sqlite_master.
// uniqueidentifier columns hold text GUIDs (BinaryGUID=False), read back as Guid.
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Calls are handed on to SQLite, so error numbers, connection options and the engine's
    /// maintenance calls differ from those of SQL Server Compact.
    /// </summary>
    public enum RepairOption { DeleteCorruptedRows, RecoverCorruptedRows, RecoverAllPossibleRows, RecoverAllOrFail }

    public class SqlCeException : DbException
    {
        public SqlCeException(string message, int nativeError, Exception inner) : base(message, inner) { NativeError = nativeError; }
        public int NativeError { get; }

        // SQLite's "can't open" is SQL Server Compact's 25046 (file not found).
        internal static Exception From(Exception e)
        {
            var se = e as SqliteException;
            // Any SQLite error other than CantOpen keeps SQLite's own code as NativeError, unlike
            // SQL Server Compact, whose native errors are its own numbers.
            return se == null ? e : new SqlCeException(se.Message, se.ErrorCode == SQLiteErrorCode.CantOpen ? 25046 : (int)se.ErrorCode, se);
        }
    }

    public sealed class SqlCeConnection : DbConnection
    {
        private string _cs;
        internal readonly SqliteConnection Inner = new SqliteConnection();

        public SqlCeConnection() { }
        public SqlCeConnection(string connectionString) { ConnectionString = connectionString; }

        internal static string FilePath(string cs)
        {
            Match m = Regex.Match(cs ?? "", @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value.Trim().Trim('"').Replace('\\', '/') : "";
        }

        public override string ConnectionString
        {
            get { return _cs; }
            // Only Data Source is kept; other keywords such as Password are dropped here, whereas
            // SQL Server Compact honours them.
            set { _cs = value; Inner.ConnectionString = "Data Source=" + FilePath(value) + ";BinaryGUID=False"; }
        }

        public override string Database => FilePath(_cs);
        public override string DataSource => FilePath(_cs);
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        public override void Close() { Inner.Close(); }

        public override void Open()
        {
            if (!File.Exists(Database)) throw new SqlCeException("The database file cannot be found. [ Data Source = " + Database + " ]", 25046, null);
            try { Inner.Open(); } catch (Exception e) { throw SqlCeException.From(e); }
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);
        protected override DbCommand CreateDbCommand() => new SqlCeCommand { Connection = this };
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private SqlCeConnection _connection;

        public SqlCeCommand() { }
        public SqlCeCommand(string commandText, SqlCeConnection connection) { CommandText = commandText; Connection = connection; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SqlCeParameterCollection Parameters => new SqlCeParameterCollection(_inner.Parameters);
        protected override DbParameterCollection DbParameterCollection => _inner.Parameters;

        public new SqlCeConnection Connection
        {
            get { return _connection; }
            set { _connection = value; _inner.Connection = value?.Inner; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { Connection = (SqlCeConnection)value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _inner.Transaction; }
            set { _inner.Transaction = (SqliteTransaction)value; }
        }

        public override void Cancel() { _inner.Cancel(); }
        /// <summary>
        /// Prepare does nothing here, unlike SQL Server Compact, which prepares the command for
        /// execution.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => _inner.CreateParameter();

        public override int ExecuteNonQuery() { return Run(() => _inner.ExecuteNonQuery()); }
        public override object ExecuteScalar() { return Run(() => _inner.ExecuteScalar()); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Run(() => _inner.ExecuteReader(behavior)); }

        private T Run<T>(Func<T> run)
        {
            _inner.CommandText = Translate(CommandText);
            try { return run(); } catch (Exception e) { throw SqlCeException.From(e); }
        }

        // T-SQL -> SQLite for what the product's SQL uses.
        internal static string Translate(string sql)
        {
            sql = sql.Replace("INFORMATION_SCHEMA.TABLES",
                "(SELECT name AS TABLE_NAME, 'TABLE' AS TABLE_TYPE FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%')");
            Match top = Regex.Match(sql, @"^(\s*SELECT\s+)TOP\s*(?:\(\s*([@\w]+)\s*\)|(\d+))\s*", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = top.Groups[1].Value + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value + top.Groups[3].Value;
            return sql;
        }

        protected override void Dispose(bool disposing) { if (disposing) _inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class SqlCeParameterCollection
    {
        private readonly SqliteParameterCollection _inner;
        internal SqlCeParameterCollection(SqliteParameterCollection inner) { _inner = inner; }
        public DbParameter AddWithValue(string parameterName, object value) => _inner.AddWithValue(parameterName, value);
    }

    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter(SqlCeCommand selectCommand) { SelectCommand = selectCommand; }
    }

    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string _cs;
        public SqlCeEngine(string connectionString) { _cs = connectionString; }

        public void CreateDatabase()
        {
            string path = SqlCeConnection.FilePath(_cs);
            if (File.Exists(path)) throw new SqlCeException("File already exists. [ " + path + " ]", 25114, null);
            SqliteConnection.CreateFile(path);
        }

        // The SQLite file format needs no upgrade; a missing file is reported as the engine does.
        public void Upgrade(string destConnectionString)
        {
            if (!File.Exists(SqlCeConnection.FilePath(_cs))) throw new SqlCeException("The database file cannot be found.", 25046, null);
        }

        public bool Verify() { return "ok".Equals(Pragma("PRAGMA integrity_check")); }
        /// <summary>
        /// Repair and Compact ignore their connection string and Repair ignores its option; in SQL
        /// Server Compact, that connection string can name a separate database to write the result
        /// to.
        /// </summary>
        public void Repair(string connectionString, RepairOption options) { Pragma("REINDEX"); Pragma("VACUUM"); }
        public void Compact(string connectionString) { Pragma("VACUUM"); }
        public void Shrink() { Pragma("VACUUM"); }

        private object Pragma(string sql)
        {
            using (var conn = new SqlCeConnection(_cs))
            using (var cmd = new SqlCeCommand(sql, conn))
            {
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        public void Dispose() { }
    }
}
