namespace Minerex.West.DataAccess.Sql
{
    using System;
    using System.Linq;

    /// <summary>
    /// Will provide string extension methods to format Sql
    /// </summary>
    public static class StringSqlExtensions
    {
        /// <summary>
        /// Will make the array Sql safe and return a string for use in Sql IN() 
        /// </summary>
        /// <param name="sqlParams"></param>
        /// <returns></returns>
        private static string cleanAndEscape(string[] sqlParams)
        {
            // An empty or null list yields '' so that IN () still has one value and stays valid
            // SQL.
            if (sqlParams == null || sqlParams.Length == 0)
            {
                return "''";
            }

            sqlParams = (string[])sqlParams.Clone();
            for (int i = 0; i < sqlParams.Length; i++)
            {
                if (sqlParams[i] != null)
                {
                    string newParam = sqlParams[i];
                    newParam = newParam.Trim();
                    // Quotes are doubled so a value like O'Neil becomes 'O''Neil'. A copy of the
                    // input array is changed, leaving the caller's array as it was.
                    newParam = newParam.Replace("'", "''");
                    sqlParams[i] = "'" + newParam + "'";
                }
                else
                {
                    // Null entries become an empty string literal rather than NULL.
                    sqlParams[i] = "''";
                }
            }

            string returnString = string.Join(",", sqlParams);
            return returnString;
        }

        /// <summary>
        /// Will format sql for array values. this should be used when a where in is desired
        /// EX: sql "select * from test where testcolumn in ({0})", 
        /// if .formatSql(new string[] { "one", "two"}) is called.
        /// The returned sql will  become "select * from test where testcolumn in ('one','two')
        /// </summary>
        /// <param name="sqlText"></param>
        /// <param name="docTypes"></param>
        /// <returns></returns>
        public static string formatSql(this string sqlText, string[] docTypes)
        {
            // Any other braces in sqlText are treated as format items, so literal braces must be
            // doubled.
            return string.Format(sqlText, cleanAndEscape(docTypes));
        }

    }


}
