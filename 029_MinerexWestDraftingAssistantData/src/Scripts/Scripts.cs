/*
 * Reads the SQL scripts compiled into the assembly as resources, and picks single table
 * definitions out of the schema script by splitting it into its GO batches.
 */
using System.IO;
using System.Reflection;

namespace Minerex.West.DraftingAssistant.DataAccess.Scripts
{
    /// <summary>The schema and seed scripts, embedded from src/Scripts/*.sql.</summary>
    internal static class Scripts
    {
        /// <summary>
        /// Each read loads the resource afresh; nothing is cached.
        /// </summary>
        internal static string DASchemaCreatorScript { get { return Read("DASchemaCreatorScript.sql"); } }
        internal static string DASqlServerInit_0 { get { return Read("DASqlServerInit_0.sql"); } }
        internal static string DASqlServerInit_1 { get { return Read("DASqlServerInit_1.sql"); } }

        internal static string Read(string name)
        {
            // The resource name is the namespace prefix plus the file name; a missing resource
            // gives a null stream, which the StreamReader constructor rejects with an exception.
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Minerex.West.DraftingAssistant.DataAccess.Scripts." + name))
            using (var reader = new StreamReader(s)) return reader.ReadToEnd();
        }
    }
}

namespace Minerex.West.DraftingAssistant.DataAccess.SQLScripts
{
    /// <summary>The table scripts of the synchronised content tables (sections of the schema script).</summary>
    internal static class SQLScripts
    {
        internal static string wsfdb_dbo_Jurisdiction { get { return Table("Jurisdiction"); } }
        internal static string wsfdb_dbo_Court { get { return Table("Court"); } }
        internal static string wsfdb_dbo_DocumentType { get { return Table("DocumentType"); } }
        internal static string wsfdb_dbo_Rules { get { return Table("Rules"); } }

        private static string Table(string name)
        {
            // Batches are separated by lines holding only GO in capitals; the first batch
            // containing "CREATE TABLE name (" wins, the " (" keeps "Court" from matching a table
            // such as "CourtRules", and null comes back when none matches.
            foreach (string sql in System.Text.RegularExpressions.Regex.Split(Scripts.Scripts.DASchemaCreatorScript, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline))
                if (sql.Contains("CREATE TABLE " + name + " (")) return sql;
            return null;
        }
    }
}
