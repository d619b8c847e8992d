using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Minerex.West.DataAccess;
using Minerex.West.DraftingAssistant.Utilities;
using Crypto;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    [DataContract]
    internal class DUConfig
    {
        #region Singleton

        private static DUConfig _this;

        private DUConfig()
        {
        }

        /// <summary>
        /// The instance is built lazily on first access. There is no lock, so concurrent first
        /// calls may each build one.
        /// </summary>
        internal static DUConfig Instance
        {
            get
            {
                //We need to make sure that we don't instantiate unnecessarily. necause of the
                //objects below.
                if (DUConfig._this == null)
                {
                    String configFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase) 
                                            + "\\" + Properties.Settings.Default.DUConfigFile;

                    // CodeBase is a "file:" URI, and this strips everything up to the first
                    // backslash to get a usable file path.
                    configFilePath = configFilePath.Substring(configFilePath.IndexOf("\\") + 1);

                    //Set the local singleton variable
                    DUConfig._this = new DUConfig().ToJsonObject(configFilePath);
                    _this.ConfigFilePath = configFilePath;
                    _this.StoredConnectionString = _this.LocalConnectionString;

                    Config config = new Config();
                    _this.LocalFileRoot = config.DocAccess;
                    _this.LocalDBType = (WestDatabaseType)config.LocalDBType;

                    //Make dynamic connection strings if this is a file storage type
                    if (!String.IsNullOrEmpty(_this.LocalFileRoot))
                    {
                        //Get the un-formatted local connection string
                        String ls = _this.LocalConnectionString;
                        try
                        {
                            // The stored string is decrypted with DES. When decryption fails, the
                            // raw value is kept and is assumed to be plain text.
                            Crypto.Crypto crypto = new Crypto.Crypto(CryptoType.Des, Encoding.UTF8);
                            ls = crypto.Decrypt(ls);
                        }
                        catch (Exception)
                        {
                        }

                        //Format the connection string with file root
                        if (_this.LocalDBType == WestDatabaseType.JRFilesystem)
                        {
                            // For the filesystem store, the connection string holds a format
                            // placeholder that is filled with the local file root.
                            _this.LocalConnectionString = String.Format(ls, _this.LocalFileRoot);
                        }
                        else
                        {
                            _this.LocalConnectionString = ls;
                        }
                    }
                }

                return DUConfig._this;
            }
        }

        #endregion

        #region Properties

        // We don't really want to serialize this property
        private String ConfigFilePath
        {
            get;
            set;
        }

        // The connection string as the file holds it (encrypted, with its placeholder); Save writes it back
        private String StoredConnectionString
        {
            get;
            set;
        }

        internal String LocalFileRoot
        {
            get;
            set;
        }

        internal WestDatabaseType LocalDBType
        {
            get;
            set;
        }

        [DataMember]
        internal String LocalConnectionString
        {
            get;
            set;
        }

        [DataMember]
        internal String MetadataFileName
        {
            get;
            set;
        }

        [DataMember]
        internal String DataFolder
        {
            get;
            set;
        }

        [DataMember]
        internal String TemplatesFolder
        {
            get;
            set;
        }

        [DataMember]
        internal String SampleDocsFolder
        {
            get;
            set;
        }

        [DataMember]
        internal String ShareConfigName
        {
            get;
            set;
        }

        [DataMember]
        internal bool Debug
        {
            get;
            set;
        }
        #endregion

        internal Boolean Save()
        {
            // This writes back to the path it was loaded from. The connection string is saved as
            // the file held it, not as it was decrypted and formatted.
            DUConfig saved = (DUConfig)_this.MemberwiseClone();
            saved.LocalConnectionString = _this.StoredConnectionString;
            return saved.ToJsonFile(_this.ConfigFilePath);
        }

    }//end: class - DUConfig

}//end: namespace
