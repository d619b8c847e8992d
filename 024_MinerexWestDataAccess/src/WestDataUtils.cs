/*
 * Holds text and reflection helpers for building SQL. One pulls named parameter tokens out of a
 * statement, and the other maps property names to the column names given by DBColumnNameAttribute.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Minerex.West.DataAccess
{
    public static class WestDataUtils
    {
        public static List<string> ParseOutSqlParameters(string sqlStatement)
        {
            if (sqlStatement == string.Empty)
            {
                throw new Exception("No sql statement provided.  Parameters cannot be found.");
            }

            List<string> parameters = new List<string>();
            // A letter or underscore follows the prefix, then any letters, digits or underscores,
            // so @id2 is matched whole and a bare prefix or :30 is not matched.
            Regex r = new Regex("[@:][a-zA-Z_][a-zA-Z0-9_]*\\b");
            MatchCollection mc = r.Matches(sqlStatement);

            for (int matchNum = 0; matchNum < mc.Count; matchNum++)
            {

                if (!parameters.Contains(mc[matchNum].Value))
                {
                    parameters.Add(mc[matchNum].Value);
                }
            }

            return parameters;
        }

        /// <summary>
        /// Maps each public property that carries a non-empty DBColumnNameAttribute to that column
        /// name; for example [DBColumnName("doc_id")] on Id gives Id -&gt; doc_id. Properties
        /// without the attribute are left out of the result.
        /// </summary>
        public static Dictionary<string, string> GetPropertyDBNameInfo(Type type)
        {
            Dictionary<string, string> infos = new Dictionary<string, string>();
            string description = string.Empty;
            DBColumnNameAttribute attr;

            foreach (PropertyInfo property in type.GetProperties())
            {
                description = string.Empty;
                foreach(Attribute attrib in property.GetCustomAttributes(false))
                {
                    if (attrib != null && (attrib is DBColumnNameAttribute))
                    {
                       attr = (DBColumnNameAttribute)attrib; 
                       description = attr.Description;
                    }
                }
                if (!string.IsNullOrEmpty(description))
                {
                    infos.Add(property.Name, description);
                }
            }

            return infos;
        }
    }
}
