/*
 * Loads the data-access settings from a JSON file next to the assembly and keeps them as one
 * shared instance. The first read of Instance builds the file path from the assembly's CodeBase
 * and the configured file name, and fills a new object through ToJsonObject. If the local
 * connection string holds a marker, that marker is replaced with the document-store path read
 * through Config. Save hands the same shared instance back to ToJsonFile at the remembered path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Minerex.West.DataAccess.Properties;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DataAccess
{
    [DataContract]
    internal class WestDataConfig
    {
        /// <summary>
        /// Set by the first Instance read and returned by every later read. Save also works on this
        /// field, so Instance must have been read before Save is called.
        /// </summary>
        private static WestDataConfig _this;
        /// <summary>
        /// Marker that may appear in LocalConnectionString. It is replaced only while Instance
        /// first loads the file, so values assigned later keep whatever text they are given.
        /// </summary>
        private static string SQL_COMPACT_PLACEHOLDER = "[DocAccessPath]";

        private WestDataConfig()
        {
        }

        private string ConfigFilePath { get; set; }

        [DataMember]
        internal string LocalConnectionString { get; set; }

        [DataMember]
        internal string LocalDataSource { get; set; }

        [DataMember]
        internal string LocalDataType { get; set; }

        [DataMember]
        internal string RemoteConnectionString { get; set; }

        [DataMember]
        internal string RemoteDataSource { get; set; }

        [DataMember]
        internal string RemoteDataType { get; set; }


        internal static WestDataConfig Instance
        {
            get
            {
                if (_this == null)
                {
                    string configDir = Path.GetDirectoryName(Assembly.GetAssembly(typeof(WestDataConfig)).GetName().CodeBase) + "\\" + Settings.Default.dataConfigFile;
                    // Drops everything up to and including the first backslash, which strips the
                    // scheme part that remains because CodeBase is a URI rather than a plain file
                    // path.
                    configDir = configDir.Substring(configDir.IndexOf("\\") + 1);
                    _this = new WestDataConfig().ToJsonObject(configDir);
                    _this.ConfigFilePath = configDir;

                    // add doc access path in to the config from the registry 
                    // (after the fact because the actual location can be the same as the document store or elsewhere)
                    string connectionString = _this.LocalConnectionString;
                    // Connection strings without the marker skip the Config lookup, so they need
                    // no document-store path.
                    if (connectionString.Contains(SQL_COMPACT_PLACEHOLDER))
                    {
                        // get document store location from registry
                        Config westConfig = new Config();
                        string documentStorePath = westConfig.DocAccess;

                        // raise error if the registry call fails
                        if (string.IsNullOrEmpty(documentStorePath))
                        {
                            throw new Exception("Could not retrieve content path.");
                        }

                        _this.LocalConnectionString = _this.LocalConnectionString.Replace(SQL_COMPACT_PLACEHOLDER, documentStorePath);
                    }
                }

                return _this;
            }
        }

        internal bool Save()
        {
            // Writes the shared instance rather than this object. By now its LocalConnectionString
            // already holds the substituted path, so that path is what ToJsonFile receives in
            // place of the marker.
            return _this.ToJsonFile(_this.ConfigFilePath);
        }
    }
}
