using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Minerex.West.DraftingAssistant.Utilities;
namespace Minerex.West.DataAccess
{
    internal abstract class WestDatabase : IWestDatabaseObject
    {
        #region Constructors
        protected string _connectionString = string.Empty;
        internal WestDatabase(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                DraftingLog.Instance.LogError("Connection string empty in WestDatabase Constructor:");
                // Throw new exception
                throw new ArgumentNullException("connectionString", "Connection string is null or empty");
            }
            _connectionString = connectionString;
        }

        public abstract bool DatabaseExists { get; }

        #endregion

        #region Methods
        public abstract bool CreateDatabase();

        public abstract bool DeleteDatabase();

        public abstract bool CreateSchema(string script);

        public abstract bool DeleteTable(string tableName);

        public abstract bool TableExists(string tableName);

        public abstract bool BackUpDatabase(string backupLocation);

        public abstract bool RestoreDatabase(string backupLocation);

        public abstract bool CompactDatabase();

        public abstract bool ShrinkDatabase();

        public abstract bool RepairDatabase();

        protected string[] ParseScriptToCommands(string strScript)
        {
            // Splits on lines holding only a case-sensitive "GO" separator and drops empty pieces.
            return Regex.Split(strScript, @"^\s*GO\s*$", RegexOptions.Multiline).Where(s => s != string.Empty).ToArray();
        }

        #endregion

        protected enum TableAction
        {
            None,
            Create,
            Update,
            Delete
        }

        /// <summary>
        /// The checks ignore case and the first match wins, so a batch holding both CREATE TABLE
        /// and DROP TABLE counts as Create.
        /// </summary>
        protected TableAction GetTableAction(string sqlStatement)
        {
            if (sqlStatement.ToUpper().Contains("CREATE TABLE"))
                return TableAction.Create;
            else if (sqlStatement.ToUpper().Contains("UPDATE TABLE"))
                return TableAction.Update;
            else if (sqlStatement.ToUpper().Contains("DROP TABLE"))
                return TableAction.Delete;
            else return TableAction.None;
        }

        /// <summary>
        /// Only the first five tokens, split on whitespace and '(', are searched for "TABLE". The next
        /// token, without any schema qualifier, is taken as the name and matched exactly against every value of each row. For
        /// example, "CREATE TABLE Docs(Id int" gives CREATE, TABLE, Docs, so the name is Docs.
        /// </summary>
        protected bool TableExists(string sqlStatement, DataTable dt)
        {
            string[] parts = sqlStatement.Split(new char[] { ' ', '\t', '\r', '\n', '(' }, StringSplitOptions.RemoveEmptyEntries);
            bool exists = false;
            for (int i = 0; i < 5; i++)
            {
                if (parts[i].Trim().ToUpper() == "TABLE")
                {
                    // An empty token here ends the search, and the table is then
                    // reported as not existing.
                    if (parts[i + 1] == string.Empty)
                        break;
                    string name = parts[i + 1].Substring(parts[i + 1].LastIndexOf('.') + 1);
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        if (dt.Rows[j].ItemArray.Contains(name))
                        {
                            exists = true;
                            break;
                        }
                    }
                    break;
                }
            }
            return exists;
        }
    }
}
