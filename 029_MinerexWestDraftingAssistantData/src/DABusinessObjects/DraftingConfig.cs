using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// The façade's settings: the fixed ones from its JSON file (read like 032's DUConfig), the user's and the machine's
    /// from the preference store (Config).
    /// </summary>
    [DataContract]
    internal class DraftingConfig
    {
        private const string CONFIG_FILE = "DraftingConfig.json";
        private static DraftingConfig _this;

        internal static DraftingConfig Instance
        {
            get
            {
                if (_this == null)
                {
                    string configFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\" + CONFIG_FILE;
                    configFilePath = configFilePath.Substring(configFilePath.IndexOf("\\") + 1);
                    _this = new DraftingConfig().ToJsonObject(configFilePath);
                }
                return _this;
            }
        }

        [DataMember(Name = "LocalConnectionString")] private string _localConnectionString;

        // The SQL Compact file from the JSON file; a shared SQL Server store (set by the install helper's /s) from the settings.
        internal string LocalConnectionString
        {
            get
            {
                if (LocalDBType == WestDatabaseType.SQLCompact) return _localConnectionString;
                Config config = new Config();
                string server = string.IsNullOrEmpty(config.DBInstanceName) ? config.ServerName : config.ServerName + "\\" + config.DBInstanceName;
                // The builder quotes a value that holds ';', '=' or quotes, so any password is passed on as it is.
                return new System.Data.SqlClient.SqlConnectionStringBuilder { DataSource = server ?? "", InitialCatalog = "DraftingAssistant",
                    UserID = config.DBUserName ?? "", Password = config.DBPassword ?? "" }.ConnectionString;
            }
        }
        [DataMember] internal string DataFolder { get; set; }
        [DataMember] internal string TemplatesFolder { get; set; }
        [DataMember] internal string SampleDocsFolder { get; set; }
        [DataMember] internal string StateList { get; set; }
        [DataMember] internal string LitString { get; set; }
        [DataMember] internal string TransString { get; set; }

        internal WestDatabaseType LocalDBType { get { return (WestDatabaseType)new Config().LocalDBType; } }
        internal string LocalFileRoot { get { return new Config().DocAccess; } }
        internal string UserFileRoot { get { return new Config().UserDocAccess; } }
        internal string UserID { get { return new Config().UserID; } }
        internal string TempFilePath { get { return Path.Combine(Path.GetTempPath(), "DraftingAssistant"); } }
    }
}
