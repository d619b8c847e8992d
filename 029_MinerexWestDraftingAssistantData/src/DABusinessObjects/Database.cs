/*
 * Reads and writes the application's local database for folders, model documents, courts, rulesets
 * and maintenance work such as creation, backup, restore, compaction and repair. Most operations
 * follow the same steps. A connection object comes from a factory, built from either the
 * configured Local DB type and connection string or ones the caller passes in. A known SQL command
 * is picked by its Guid key, and its parameter names are parsed out of the command text. Values
 * for those names are read from a business object through its string indexer, the command runs,
 * and the connection is closed in a finally block. Folder and document paths are stored relative
 * to the user or local file root and are re-rooted with Path.Combine when read back. Creation
 * applies versioned schema script sections and then seeds the starting folder rows; backups go
 * into timestamped folders that are rotated against a configured count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Minerex.West.DataAccess;
using Minerex.West.DataAccess.Sql;
using Minerex.West.DraftingAssistant.DataAccess.Scripts;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// This class interfaces with the Local DB in DraftingAssistant
    /// </summary>
    internal sealed class Database
    {
        #region Fields

        /// <summary>
        /// Whether this table exists decides the creation path. If it does, the database is
        /// upgraded from the last recorded script ID. If not, the schema is built from scratch and
        /// seed data is loaded.
        /// </summary>
        private const string VERSION_TABLE = "VersionHistory";

        #endregion

        #region Methods

        #region General Database-Related Methods

        /// <summary>
        /// This method creates a new database and instantiates schema based on which
        /// database type is being created.  This version will be used to create the
        /// Local DB every time DraftingAssistant starts up.
        /// </summary>
        /// <returns>True/False indicating success/failure</returns>
        internal static bool CreateDatabase()
        {
            // Forwards the configured Local DB type and connection string, so the startup path and
            // the backup-database path share one implementation.
            return CreateDatabase(DraftingConfig.Instance.LocalDBType, DraftingConfig.Instance.LocalConnectionString);
        }

        /// <summary>
        /// This method creates a new database and instantiates schema based on which
        /// database type is being created.  This version of CreateDatabase will be
        /// used to create a backup database instead of the Local DB.
        /// </summary>
        /// <returns>True/False indicating success/failure</returns>
        internal static bool CreateDatabase(WestDatabaseType dbType, string connectionString)
        {
            // results stays false unless the schema scripts succeed and the folder seeding returns
            // without throwing. A false from dbo.CreateDatabase skips every later step.
            bool results = false;
            WestDatabaseFactory westDatabaseFactory = new WestDatabaseFactory(dbType, connectionString);
            IWestDatabaseObject dbo = westDatabaseFactory.GetDatabaseObject();

            if (dbo.CreateDatabase())
            {
                // Finding the version table means the schema already exists, so only script
                // sections newer than the stored LastID are applied.
                if (dbo.TableExists(VERSION_TABLE))
                {
                    //Update the database with latest scripts
                    KeyValuePair<Guid, string> keyValuePair =
                        DASqlCommands.SelectLastestAppVersion;

                    // If the version query returns no rows, lastID stays 0 and every script
                    // section with a LatestID above 0 is run again.
                    int lastID = 0;
                    using (DataTable dt = GetDataTable(keyValuePair.Key,dbType,connectionString))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // The (int) unboxing needs the column to hold an Int32. A DBNull or a
                            // value of another numeric type throws InvalidCastException here
                            // rather than falling back to 0.
                            lastID = (int)dt.Rows[0]["LastID"];
                        }
                    }

                    // Example: with lastID 12 and script sections tagged LatestID 10, 12 and 13,
                    // only the section tagged 13 runs. A failure in any section leaves results
                    // false and skips folder seeding.
                    if (RunLatestScripts(dbo, lastID))
                    {
                        // InsertInitialFolders adds the starting folder rows only when the folder
                        // query returns no rows, so calling it on an upgraded database that
                        // already has folders changes nothing.
                        InsertInitialFolders(dbType, connectionString);
                        results = true;
                    }
                }
                else
                {
                    //Create the database from scratch
                    if (RunLatestScripts(dbo, 0))
                    {
                        // The seed data scripts are skipped for SQL Compact databases and run for
                        // every other database type; a failed seed script fails the creation.
                        if (dbType != WestDatabaseType.SQLCompact && !RunDataScripts(dbo))
                        {
                            return false;
                        }

                        // The passed dbType and connectionString are used here, so the seed
                        // folders land in the database that was just created.
                        InsertInitialFolders(dbType, connectionString);
                        // UpdateRootFolderPath takes its connection from DraftingConfig's Local DB
                        // settings, not from this method's connectionString argument. It rewrites
                        // the stored root folder path to the current LocalFileRoot.
                        UpdateRootFolderPath();
                        results = true;
                    }
                }
            }

            return results;
        }

        internal static bool DeleteDatabase()
        {
            DraftingConfig dfConfig = DraftingConfig.Instance;
            WestDatabaseFactory westDatabaseFactory =
                new WestDatabaseFactory(dfConfig.LocalDBType, dfConfig.LocalConnectionString);
            var dbo = westDatabaseFactory.GetDatabaseObject();

            return false;
        }

        internal static bool DeleteDatabase(string connectionString, WestDatabaseType dbType)
        {
            WestDatabaseFactory westDatabaseFactory =
                new WestDatabaseFactory(dbType, connectionString);
            var dbo = westDatabaseFactory.GetDatabaseObject();

            return false;
        }

        internal static bool BackUpDatabase()
        {
            DraftingConfig dfConfig = DraftingConfig.Instance;
            // Backs up the configured Local DB into the same rotated backup folder area as the
            // two-argument overload.
            return BackUpDatabase(dfConfig.LocalConnectionString, dfConfig.LocalDBType);
        }

        internal static bool BackUpDatabase(string connectionString, WestDatabaseType dbType)
        {
            
            //*** Remove Old DB Backups here ***
             Minerex.West.DraftingAssistant.Utilities.Config config = new Minerex.West.DraftingAssistant.Utilities.Config();
            // DbBackupNum is the number of backup folders to keep, counting the new one. It drives
            // both how many old folders are deleted and whether a new backup is made at all.
            int DbBackupNum = Convert.ToInt32(config.dbBackupNum);
            DraftingConfig dfConfig = DraftingConfig.Instance;
            // Backups are stored as subfolders of LocalFileRoot combined with DataFolder.
            // RestoreDatabase resolves backup names against this same location.
            string rootPath = Path.Combine(dfConfig.LocalFileRoot, dfConfig.DataFolder);
            
            // *** Get list of existing directories
            DirectoryInfo dirInfo = new DirectoryInfo(rootPath);

            // Every subfolder under the data folder counts as a backup for rotation.
            // GetDirectories throws DirectoryNotFoundException when rootPath does not exist.
            DirectoryInfo[] dirInfoList = dirInfo.GetDirectories();
            if (dirInfoList.Length > 0)
            {
                DateTime[] dtDir = new DateTime[dirInfoList.Length];
                string[] strDirFlName = new string[dirInfoList.Length];

                // *** Add each folder name to the Array list
                for (int i = 0; i < dirInfoList.Length; i++)
                {
                    // Creation times and full paths are kept in parallel arrays so that Array.Sort
                    // can order the paths by the times. The reversal after it leaves the newest
                    // folder at index 0.
                    dtDir[i] = dirInfoList[i].CreationTime;
                    strDirFlName[i] = dirInfoList[i].FullName;
                }

                // *** Sort the folder list by time
                Array.Sort(dtDir, strDirFlName);

                // *** reverse to get the date time in decending order from the most recent
                Array.Reverse(strDirFlName);


                // *** Start deleting the directories more than the config setting
                for (int i = strDirFlName.Length; i >= DbBackupNum; i--)
                {
                    // The loop deletes indexes Length-1 down to DbBackupNum-1, which keeps the
                    // DbBackupNum-1 newest folders and leaves room for the one about to be made.
                    // Example: 5 folders and DbBackupNum 3 give i = 5, 4, 3, deleting indexes 4, 3
                    // and 2 and keeping 0 and 1. With DbBackupNum 0 the loop runs down to i = 0,
                    // and this guard stops an index of -1 after every folder is gone.
                    if (i > 0)
                    {
                        // Deletes recursively, so everything inside an old backup folder is
                        // removed along with it.
                        Directory.Delete(strDirFlName[i - 1], true);
                    }
                }
            }


            // With a count of zero or less, no new backup is made and the method returns false,
            // even though old backup folders may already have been deleted above.
            if (DbBackupNum > 0)
            {
                rootPath = Path.Combine(dfConfig.LocalFileRoot, dfConfig.DataFolder);
                // The 12-hour timestamp uses '!' in place of ':' because colons are not allowed in
                // Windows folder names. RestoreDatabase turns ':' back into '!' to find the folder
                // again.
                rootPath = Path.Combine(rootPath, DateTime.Now.ToString("MM-dd-yyyy hh!mm!ss tt"));

                if (!Directory.Exists(rootPath))
                    Directory.CreateDirectory(rootPath);

                WestDatabaseFactory westDatabaseFactory = new WestDatabaseFactory(dbType, connectionString);
                IWestDatabaseObject dbo = westDatabaseFactory.GetDatabaseObject();

                // The database object writes the backup into the new timestamped folder. The
                // last-backup time is saved to the config only when it reports success.
                if (dbo.BackUpDatabase(rootPath))
                {
                    // If the database has been successfully been backup keep track of the last backup
                    config.DBBackupDateTime = DateTime.Now.ToString(CultureInfo.InvariantCulture);

                    return true;
                }
            }
            return false;

           

        }

        internal static bool RestoreDatabase(string backupName)
        {
            DraftingConfig dfConfig = DraftingConfig.Instance;
            // Restores the configured Local DB from a backup folder named by backupName.
            return RestoreDatabase(backupName, dfConfig.LocalConnectionString, dfConfig.LocalDBType);
        }

        internal static bool RestoreDatabase(string backupName, string connectionString, WestDatabaseType dbType)
        {
            DraftingConfig dfConfig = DraftingConfig.Instance;
            string rootPath = Path.Combine(dfConfig.LocalFileRoot, dfConfig.DataFolder);
            // backupName may be the display form of the timestamp with colons. Example: a name
            // shaped like "MM-dd-yyyy hh:mm:ss tt" becomes "MM-dd-yyyy hh!mm!ss tt", matching the
            // folder that BackUpDatabase created.
            rootPath = Path.Combine(rootPath, backupName.Replace(':', '!'));

            WestDatabaseFactory westDatabaseFactory = new WestDatabaseFactory(dbType, connectionString);
            IWestDatabaseObject dbo = westDatabaseFactory.GetDatabaseObject();

            // Success depends entirely on the database object's restore from the resolved folder.
            // Nothing here checks that the folder exists first.
            if (dbo.RestoreDatabase(rootPath))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method compacts out all the unused and empty space from a SQL Compact Database.
        /// </summary>
        /// <returns>True/False indicating success/failure</returns>
        internal static bool CompactDatabase()
        {
            // Always targets the configured Local DB and returns the database object's own success
            // flag.
            DraftingConfig dfConfig = DraftingConfig.Instance;
            WestDatabaseFactory westDatabaseFactory = new WestDatabaseFactory(dfConfig.LocalDBType, dfConfig.LocalConnectionString);
            IWestDatabaseObject dbo = westDatabaseFactory.GetDatabaseObject();

            if (dbo.CompactDatabase())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method attempts to reclaim some space from the local DB
        /// </summary>
        /// <returns>True/False</returns>
        internal static bool ShrinkDatabase()
        {
            // Like CompactDatabase, this acts on the configured Local DB and reports whatever the
            // database object returns.
            DraftingConfig dfConfig = DraftingConfig.Instance;
            WestDatabaseFactory westDatabaseFactory = new WestDatabaseFactory(dfConfig.LocalDBType, dfConfig.LocalConnectionString);
            IWestDatabaseObject dbo = westDatabaseFactory.GetDatabaseObject();

            if (dbo.ShrinkDatabase())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method attempts to run a repair on the Local DB
        /// </summary>
        /// <returns>True/False</returns>
        internal static bool RepairDatabase()
        {
            // Uses the configured Local DB. A false result means the database object reported that
            // the repair failed.
            DraftingConfig dfConfig = DraftingConfig.Instance;
            WestDatabaseFactory westDatabaseFactory = new WestDatabaseFactory(dfConfig.LocalDBType, dfConfig.LocalConnectionString);
            IWestDatabaseObject dbo = westDatabaseFactory.GetDatabaseObject();

            if (dbo.RepairDatabase())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method resets the contentmodified date for all Jurisdictions
        /// </summary>
        /// <returns>True/False indicating success/failure</returns>
        internal static bool ResetContentDate()
        {
            // The reset command takes no parameters, so it runs by key alone.
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.ResetJurisdictionDateCmd;
            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(DraftingConfig.Instance.LocalDBType, DraftingConfig.Instance.LocalConnectionString);

            try
            {
                dbo.ExecuteKnownCommand(keyValuePair.Key);
                return true;
            }
            catch
            {
                // Any exception from the command is swallowed and reported only as false, so
                // callers get no detail about why it failed.
                return false;
            }
            finally
            {
                // The connection is closed on both the success and the failure path.
                dbo.CloseConnection();
            }
        }

        #endregion

        #region Rule-Related Methods

        internal static DataTable GetFolder(Guid folderID, DAFolderType type)
        {
            // Looks up a folder by ID. The ID is the only value bound, paired with the parameter
            // names parsed from the command text.
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectFolderByIDCmd;

            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
            List<object> sqlVals = new List<object>() {folderID};

            DataTable dt = GetDataTable(keyValuePair.Key, sqlParams, sqlVals);
            return dt;
        }

        internal static DataTable GetFolder(string path, DAFolderType type)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectFolderByPathCmd;

            // An empty command text short-circuits to an empty DataTable, so callers see zero rows
            // instead of an exception.
            if (!string.IsNullOrEmpty(keyValuePair.Value))
            {
                DraftingConfig dfConfig = DraftingConfig.Instance;
                // User folder types resolve against UserFileRoot; every other type resolves
                // against LocalFileRoot.
                string root = type == DAFolderType.UserFileRoot || type == DAFolderType.UserFolder
                                  ? dfConfig.UserFileRoot
                                  : dfConfig.LocalFileRoot;

                // Stored paths are relative to their root. Example: root "C:\Data" and path
                // "C:\Data\Briefs\Drafts" become "Briefs\Drafts". The LocalFileRoot folder keeps
                // its full path because its record holds the root itself.
                if (path.StartsWith(root.Trim()) && type != DAFolderType.LocalFileRoot)
                {
                    path = path.Remove(0, root.Length).TrimStart(Path.DirectorySeparatorChar);
                }

                Folder folder =
                    new Folder {Path = path, Type = (int) type};

                // For user folder types the lookup also carries the current user ID, so the query
                // can match that user's row.
                if (type == DAFolderType.UserFileRoot || type == DAFolderType.UserFolder)
                {
                    folder.UserID = DraftingConfig.Instance.UserID;
                }

                List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
                
                // Each parsed parameter name, without its leading '@', is read from the temporary
                // Folder through its indexer to build the value list.
                List<object> sqlVals = GetFolderParamValues(sqlParams, folder);

                DataTable dt =
                    GetDataTable(keyValuePair.Key, sqlParams, sqlVals);

                return dt;
            }

            return new DataTable();
        }

        internal static DataTable GetUserFolders()
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectFoldersByUserID;

            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
            // The current user ID from DraftingConfig is the only value bound to the query.
            List<object> sqlVals = new List<object>() { DraftingConfig.Instance.UserID };

            DataTable dt = GetDataTable(keyValuePair.Key, sqlParams, sqlVals);
            return dt;
        }

        internal static DataTable GetChildFolders(Guid folderID, DAFolderType type)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectChildFoldersCmd;

            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
            // The folder ID is bound as the single value; the command text decides how it is used
            // to select child rows.
            List<object> sqlVals = new List<object>() { folderID };

            DataTable dt = GetDataTable(keyValuePair.Key, sqlParams, sqlVals);
            return dt;
        }

        internal static void InsertFolder(Folder folder)
        {
            // Wraps the single folder so it goes through the batch insert path and its connection
            // handling.
            List<Folder> folders = new List<Folder>() {folder};
            InsertFolders(folders);
        }

        internal static void InsertFolders(List<Folder> folders)
        {
            // Inserts into the configured Local DB. CreateDatabase calls the three-argument
            // overload directly so it can target a backup database instead.
            WestDatabaseType dbType = DraftingConfig.Instance.LocalDBType;
            string connectionString = DraftingConfig.Instance.LocalConnectionString;

            InsertFolders(folders, dbType, connectionString);
        }

        internal static void InsertFolders(List<Folder> folders, WestDatabaseType dbType, string connectionString)
        {
            DraftingConfig dfConfig = DraftingConfig.Instance;
            // The first folder's type decides the root for the whole batch, so a mixed batch
            // relativizes every path against one root. An empty list throws
            // ArgumentOutOfRangeException here.
            string root = folders[0].Type == 2 ||  folders[0].Type == 1 ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;
            // Type values 1 and 2 mark the batch as user folders. The current user ID is then
            // stamped onto each folder before insert.
            bool isUserFolder = folders[0].Type == 1 || folders[0].Type == 2;

            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(dbType, connectionString);

            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.InsertFolderCmd;
            // Parameter names are parsed once and reused for each folder in the batch.
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);

            try
            {
                foreach (Folder folder in folders)
                {
                    if (isUserFolder)
                    {
                        // This changes the caller's Folder objects: UserID is overwritten and,
                        // below, Path is made relative. They keep these changes after the call.
                        folder.UserID = DraftingConfig.Instance.UserID;
                    }

                    // Same relativizing rule as GetFolder: a path under the root loses the root
                    // prefix and leading separators, except for the LocalFileRoot folder itself.
                    if (folder.Path.StartsWith(root.Trim()) && folder.Type != (int)DAFolderType.LocalFileRoot)
                    {
                        folder.Path = folder.Path.Remove(0, root.Length).TrimStart(Path.DirectorySeparatorChar);
                    }

                    List<object> sqlVals = GetFolderParamValues(sqlParams, folder);
                    // All folders share one connection. An exception stops the remaining inserts,
                    // and the finally block still closes the connection.
                    dbo.ExecuteKnownCommand(keyValuePair.Key, sqlParams, sqlVals);
                }
            }
            finally
            {
                dbo.CloseConnection();
            }
        }

        internal static void UpdateFolder(Folder folder)
        {
            DraftingConfig dfConfig = DraftingConfig.Instance;
            // Type 1 or 2 selects UserFileRoot. Like InsertFolders, this relativizes the caller's
            // Folder object in place before saving it.
            string root = folder.Type == 2 ||  folder.Type == 1 ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;
            
            if (folder.Path.StartsWith(root.Trim()) && folder.Type != (int)DAFolderType.LocalFileRoot)
            {
                folder.Path = folder.Path.Remove(0, root.Length).TrimStart(Path.DirectorySeparatorChar);
            }

            List<Folder> folders =
                new List<Folder> {folder};
            // Runs the update through the shared folder command helper, with the folder's current
            // property values bound to the parsed parameters.
            ExecuteDBFolderCmd(DASqlCommands.UpdateFolderCmd, folders);
        }

        internal static void UpdateRootFolderPath()
        {
            // The current LocalFileRoot is bound as the single value, which refreshes the stored
            // root path after the configured location changes.
            string path = DraftingConfig.Instance.LocalFileRoot;
            KeyValuePair<Guid, string> keyValuePair = DASqlCommands.UpdateRootFolderPathCmd;
            WestDatabaseType dbType = DraftingConfig.Instance.LocalDBType;
            string connectionString = DraftingConfig.Instance.LocalConnectionString;

            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(dbType, connectionString);

            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);

            try
            {
                List<object> sqlVals = new List<object> {path};
                dbo.ExecuteKnownCommand(keyValuePair.Key, sqlParams, sqlVals);
            }
            finally
            {
                dbo.CloseConnection();
            }
        }

        internal static void DeleteFolder(Folder folder)
        {
            List<Folder> folders =
                new List<Folder> {folder};

            // Every value the delete command needs is read from the folder through
            // GetFolderParamValues.
            ExecuteDBFolderCmd(DASqlCommands.DeleteFolderCmd, folders);
        }

        internal static Folder PopulateFolder(Guid folderID, DAFolderType type)
        {
            // Maps Folder property names to database column names. The map drives both which
            // columns are read and which properties are set.
            Dictionary<string, string> propDbInfo = WestDataUtils.GetPropertyDBNameInfo(typeof (Folder));

            Folder folder = new Folder();

            // A null or empty map skips the lookup entirely and returns a blank Folder without
            // throwing.
            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                DraftingConfig dfConfig = DraftingConfig.Instance;
                string root = type == DAFolderType.UserFileRoot ||  type == DAFolderType.UserFolder ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

                using (DataTable folderTable = GetFolder(folderID, type))
                {
                    if (folderTable.Rows.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> info in propDbInfo)
                        {
                            // DBNull columns are skipped, so those properties keep the defaults
                            // set by the Folder constructor.
                            if (!DBNull.Value.Equals(folderTable.Rows[0][info.Value]))
                            {
                                folder[info.Key] = folderTable.Rows[0][info.Value];
                            }
                        }
                    }
                    else
                    {
                        // A missing folder ID is treated as an error and not returned as an empty
                        // Folder.
                        throw new Exception("Could not find folder.");
                    }
                }

                // Path.Combine returns the second path unchanged when it is rooted, so the
                // LocalFileRoot record's full path survives while relative paths gain the root.
                folder.Path = Path.Combine(root, folder.Path);
            }

            return folder;
        }

        internal static Folder PopulateFolder(string path, DAFolderType type)
        {
            Dictionary<string, string> propDbInfo = WestDataUtils.GetPropertyDBNameInfo(typeof (Folder));

            Folder folder = new Folder();

            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                DraftingConfig dfConfig = DraftingConfig.Instance;

                string root = type == DAFolderType.UserFileRoot || type == DAFolderType.UserFolder ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

                // An empty root cannot be used for relativizing or re-rooting, so the lookup stops
                // with a message showing LocalFileRoot.
                if (string.IsNullOrEmpty(root))
                {
                    throw new Exception(@"Please make sure you have access to this folder." + Environment.NewLine + dfConfig.LocalFileRoot);
                }
                // Relativizing here means that GetFolder normally sees a path that no longer
                // starts with the root, so it leaves the path as is.
                if (path.StartsWith(root.Trim()) && type != DAFolderType.LocalFileRoot)
                {
                    path = path.Remove(0, root.Length).TrimStart(Path.DirectorySeparatorChar);
                }

                using (DataTable folderTable = GetFolder(path, type))
                {
                    if (folderTable.Rows.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> info in propDbInfo)
                        {
                            if (!DBNull.Value.Equals(folderTable.Rows[0][info.Value]))
                            {
                                folder[info.Key] = folderTable.Rows[0][info.Value];
                            }
                        }
                    }
                    else
                    {
                        // A path that matches no folder record throws, the same as the ID
                        // overload.
                        throw new Exception("Could not find folder record.");
                    }
                }

                folder.Path = Path.Combine(root, folder.Path);
            }

            return folder;
        }

        internal static Folder PopulateFolder(DataRow folderRow, DAFolderType type)
        {
            // Builds a Folder from a row the caller already has, with no database query, using the
            // same column mapping and re-rooting as the lookup overloads.
            Dictionary<string, string> propDbInfo = WestDataUtils.GetPropertyDBNameInfo(typeof (Folder));

            Folder folder = new Folder();

            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                DraftingConfig dfConfig = DraftingConfig.Instance;
                string root = type == DAFolderType.UserFileRoot || type == DAFolderType.UserFolder ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

                foreach (KeyValuePair<string, string> info in propDbInfo)
                {
                    if (!DBNull.Value.Equals(folderRow[info.Value]))
                    {
                        folder[info.Key] = folderRow[info.Value];
                    }
                }

                // With no Path column value, folder.Path keeps its constructor default before
                // being combined with the root.
                folder.Path = Path.Combine(root, folder.Path);
            }

            return folder;
        }

        internal static List<Folder> PopulateChildFolders(Guid folderID, DAFolderType type)
        {
            // Loads every child row of folderID and maps each one to a Folder with its path
            // re-rooted. A null or empty column map yields an empty list.
            Dictionary<string, string> propDbInfo = WestDataUtils.GetPropertyDBNameInfo(typeof (Folder));

            List<Folder> children = new List<Folder>();

            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                DraftingConfig dfConfig = DraftingConfig.Instance;
                string root = type == DAFolderType.UserFileRoot ||  type == DAFolderType.UserFolder ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

                using (DataTable childFolder = GetChildFolders(folderID, type))
                {
                    for (int i = 0; i < childFolder.Rows.Count; i++)
                    {
                        Folder folder = new Folder();

                        foreach (KeyValuePair<string, string> info in propDbInfo)
                        {
                            if (!DBNull.Value.Equals(childFolder.Rows[i][info.Value]))
                            {
                                folder[info.Key] = childFolder.Rows[i][info.Value];
                            }
                        }

                        // Children are re-rooted against the root chosen from the type parameter,
                        // not from each child's own stored type.
                        folder.Path = Path.Combine(root, folder.Path);
                        children.Add(folder);
                    }
                }
            }

            return children;
        }

        internal static int FolderHasChildren(Folder folder)
        {
            // Two separate queries run, one for files and one for child folders, each on its own
            // connection.
            bool isFolder = false;
            bool hasFiles = false;

            using (DataTable filesTable = GetFolderFiles(folder))
            {
                if (filesTable.Rows.Count > 0)
                {
                    hasFiles = true;
                }
            }

            using (DataTable foldersTable = GetChildFolders(folder.ID, (DAFolderType) folder.Type))
            {
                if (foldersTable.Rows.Count > 0)
                {
                    isFolder = true;
                }
            }

            // The result works as a bit set: 1 means child folders, 2 means files, 3 means both
            // and 0 means neither.
            if (isFolder && hasFiles)
            {
                return 3;
            }

            if (isFolder)
            {
                return 1;
            }

            if (hasFiles)
            {
                return 2;
            }

            return 0;
        }

        internal static Folder CreateInitialFolder(string folderPath, Guid ID, Guid parentID, DAFolderType type)
        {
            // Name is the text after the last directory separator. Example: "C:\Data\Templates"
            // gives "Templates". Without a separator, LastIndexOf returns -1 and the whole string
            // is the name; a trailing separator gives an empty name.
            Folder folder = new Folder
                {
                    ID = ID,
                    Name = folderPath.Substring(folderPath.LastIndexOf(Path.DirectorySeparatorChar) + 1),
                    Path = folderPath,
                    ParentFolderID = parentID,
                    Type = (int) type
                };

            // User folder types get the current user ID, matching how lookups of those types are
            // scoped.
            if (type == DAFolderType.UserFileRoot || type == DAFolderType.UserFolder)
            {
                folder.UserID = DraftingConfig.Instance.UserID;
            }

            return folder;
        }

        #endregion

        /// <summary>
        /// This method returns a DataTable populated with Doc ID, Name and Path of Model Docs nested in
        /// a given folder
        /// </summary>
        /// <returns>DataTable</returns>
        internal static DataTable GetFolderFiles(Folder folder)
        {
            // Only the folder's ID is used to find the documents in it.
            return GetFolderFiles(folder.ID);
        }

        /// <summary>
        /// This method returns a DataTable populated with Doc ID, Name and Path of Model Docs nested in
        /// a given folder
        /// </summary>
        /// <param name="folderID"></param>
        /// <returns>DataTable</returns>
        internal static DataTable GetFolderFiles(Guid folderID)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectDocumentsInFolderCmd;

            // An empty command text returns an empty table; otherwise the folder ID is bound as
            // the single parameter value.
            if (!string.IsNullOrEmpty(keyValuePair.Value))
            {
                List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
                List<object> sqlVals = new List<object> { folderID };

                return GetDataTable(keyValuePair.Key, sqlParams, sqlVals);
            }

            return new DataTable();
        }

        #region Document-Related Methods

        internal static DataTable GetModelDoc(string docID, DAFolderType type)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectDocumentCmd;

            // The document ID string is bound as the only value; the type argument has no effect
            // on the query.
            if (!string.IsNullOrEmpty(keyValuePair.Value))
            {
                List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
                List<object> sqlVals = new List<object> {docID};

                DataTable dt = GetDataTable(keyValuePair.Key, sqlParams, sqlVals);
                return dt;
            }

            return new DataTable();
        }

        internal static DataTable GetModelDoc(string path, string docName, DAFolderType type)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectDocumentByPathCmd;

            if (!string.IsNullOrEmpty(keyValuePair.Value))
            {
                DraftingConfig dfConfig = DraftingConfig.Instance;
                string root = type == DAFolderType.UserFileRoot || type == DAFolderType.UserFolder ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

                // Unlike the folder lookups, this strips the root prefix for every type,
                // LocalFileRoot included.
                if (path.StartsWith(root.Trim()))
                {
                    path = path.Remove(0, root.Length).TrimStart(Path.DirectorySeparatorChar);
                }

                ModelDocument document = new ModelDocument {Name = docName, Path = path};

                // For user types the user ID is bound as well, so the lookup finds that user's
                // copy of the document.
                if (type == DAFolderType.UserFileRoot || type == DAFolderType.UserFolder)
                {
                    document.UserID = DraftingConfig.Instance.UserID;
                }

                List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
                // Values come from the temporary ModelDocument by parameter name, and nulls are
                // sent as DBNull.
                List<object> sqlVals = GetDocParamValues(sqlParams, document);

                DataTable dt = GetDataTable(keyValuePair.Key, sqlParams, sqlVals);
                return dt;
            }

            return new DataTable();
        }

        internal static DataTable GetModelDoc(string name, Folder folder)
        {
            // The one-name list is handed to the command builder. Only the folder ID is bound as a
            // parameter value.
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectDocumentGroupCmd(new []{name});

            if (!string.IsNullOrEmpty(keyValuePair.Value))
            {
                List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);

                List<object> sqlVals = new List<object> {folder.ID};

                DataTable dt = GetDataTable(keyValuePair.Key, sqlParams, sqlVals);
                return dt;
            }

            return new DataTable();
        }

        internal static DataTable GetModelDocs(Folder folder, List<string> docNames)
        {
            // All requested names go into the built command, and the folder ID is the single bound
            // value.
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectDocumentGroupCmd(docNames.ToArray());

            if (!string.IsNullOrEmpty(keyValuePair.Value))
            {
                List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);

                List<object> sqlVals = new List<object> {folder.ID};

                DataTable dt = GetDataTable(keyValuePair.Key, sqlParams, sqlVals);
                return dt;
            }

            return new DataTable();
        }

        internal static DataTable GetModelDocs(List<string> docIDs, DAFolderType type)
        {
            // The ID list is given only to the command builder. The query then runs by key with no
            // bound parameters.
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectDocumentsCmd(docIDs.ToArray());

            if (!string.IsNullOrEmpty(keyValuePair.Value))
            {
                DataTable dt = GetDataTable(keyValuePair.Key);
                return dt;
            }

            return new DataTable();
        }

        internal static void InsertModelDoc(ModelDocument doc)
        {
            List<ModelDocument> docs =
                new List<ModelDocument> {doc};

            InsertModelDocs(docs);
        }

        internal static void InsertModelDocs(List<ModelDocument> docs)
        {
            // An empty list returns without opening a connection.
            if (docs.Count == 0)
            {
                return;
            }

            // Only types 2 and 7 may be written. The first document's type decides for the whole
            // batch, and other types throw.
            if (docs[0].Type == 2 || docs[0].Type == 7)
            {
                if (docs.Count > 0)
                {
                    ExecuteDBModelDocCmd(DASqlCommands.InsertDocumentCmd, docs);
                }
            }
            else
            {
                throw new Exception("Cannot insert document.  Folder cannot be altered.");
            }
        }

        internal static void UpdateModelDoc(ModelDocument doc)
        {
            // A single document must have type 2 or 7. Any other type throws before a connection
            // is opened.
            if (doc.Type == 2 || doc.Type == 7)
            {
                List<ModelDocument> docs =
                    new List<ModelDocument> {doc};

                ExecuteDBModelDocCmd(DASqlCommands.UpdateDocumentCmd, docs);
            }
            else
            {
                throw new Exception("Cannot update document.  Folder cannot be altered.");
            }
        }

        internal static void UpdateModelDocs(List<ModelDocument> docs)
        {
            if (docs.Count == 0)
            {
                return;
            }

            // Same rule as InsertModelDocs: the batch is accepted or rejected by its first
            // document's type.
            if (docs[0].Type == 2 || docs[0].Type == 7)
            {
                if (docs.Count > 0)
                {
                    ExecuteDBModelDocCmd(DASqlCommands.UpdateDocumentCmd, docs);
                }
            }
            else
            {
                throw new Exception("Cannot update document.  Folder cannot be altered.");
            }
        }

        internal static void DeleteModelDoc(ModelDocument doc)
        {
            // Deletion is allowed for types 2 and 7 only.
            if (doc.Type == 2 || doc.Type == 7)
            {
                List<ModelDocument> docs =
                    new List<ModelDocument> {doc};

                ExecuteDBModelDocCmd(DASqlCommands.DeleteDocumentCmd, docs);
            }
            else
            {
                throw new Exception("Cannot delete document.  Folder cannot be altered.");
            }
        }

        internal static void DeleteModelDocs(List<ModelDocument> docs)
        {
            if (docs.Count == 0)
            {
                return;
            }

            if (docs[0].Type == 2 || docs[0].Type == 7)
            {
                // All IDs go into one built command, so the whole batch is deleted in one
                // execution instead of once per document.
                string[] docIDs = docs.Select(d => d.ID).ToArray();
                KeyValuePair<Guid, string> keyValuePair =
                    DASqlCommands.DeleteDocumentsCmd(docIDs);

                WestDatabaseType dbType = DraftingConfig.Instance.LocalDBType;
                string connectionString = DraftingConfig.Instance.LocalConnectionString;

                WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
                IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(dbType, connectionString);

                try
                {
                    dbo.ExecuteKnownCommand(keyValuePair.Key);
                }
                finally
                {
                    dbo.CloseConnection();
                }
            }
            else
            {
                throw new Exception("Cannot delete documents.  Folder cannot be altered.");
            }
        }

        internal static void DeleteOrphanDocs()
        {
            // The command takes no parameters; it decides by itself which document rows count as
            // orphans.
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.DeleteOrphanDocumentsCmd;

            WestDatabaseType dbType = DraftingConfig.Instance.LocalDBType;
            string connectionString = DraftingConfig.Instance.LocalConnectionString;

            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(dbType, connectionString);

            try
            {
                dbo.ExecuteKnownCommand(keyValuePair.Key);
            }
            finally
            {
                dbo.CloseConnection();
            }
        }

        internal static ModelDocument PopulateModelDoc(string docID, DAFolderType type)
        {
            // Maps ModelDocument property names to column names for copying the looked-up row into
            // the object.
            Dictionary<string, string> propDbInfo = WestDataUtils.GetPropertyDBNameInfo(typeof (ModelDocument));

            ModelDocument document = new ModelDocument();

            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                DraftingConfig dfConfig = DraftingConfig.Instance;
                string root = type == DAFolderType.UserFileRoot ||  type == DAFolderType.UserFolder ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

                using (DataTable folderTable = GetModelDoc(docID, type))
                {
                    if (folderTable.Rows.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> info in propDbInfo)
                        {
                            if (!DBNull.Value.Equals(folderTable.Rows[0][info.Value]))
                            {
                                document[info.Key] = folderTable.Rows[0][info.Value];
                            }
                        }

                        // Stored types 1 and 6 are returned as 2 and 7, the only values the
                        // insert, update and delete methods accept.
                        if (document.Type == 1)
                        {
                            document.Type = 2;
                        }
                        else if (document.Type == 6)
                        {
                            document.Type = 7;
                        }

                        // Re-roots the stored relative path using the root chosen from the type
                        // argument.
                        document.Path = Path.Combine(root, document.Path);
                    }
                }
            }

            // A document whose ID is still string.Empty after loading is returned as null.
            return document.ID != string.Empty ? document : null;
        }

        internal static ModelDocument PopulateModelDoc(string path, string docName, DAFolderType type)
        {
            Dictionary<string, string> propDbInfo = WestDataUtils.GetPropertyDBNameInfo(typeof (ModelDocument));

            ModelDocument document = new ModelDocument();

            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                DraftingConfig dfConfig = DraftingConfig.Instance;
                string root = type == DAFolderType.UserFileRoot ||  type == DAFolderType.UserFolder ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

                // The path is made relative inside GetModelDoc, so a full path may be passed here.
                using (DataTable folderTable = GetModelDoc(path, docName, type))
                {
                    if (folderTable.Rows.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> info in propDbInfo)
                        {
                            if (!DBNull.Value.Equals(folderTable.Rows[0][info.Value]))
                            {
                                document[info.Key] = folderTable.Rows[0][info.Value];
                            }
                        }

                        // Same type mapping as the ID overload: 1 becomes 2 and 6 becomes 7.
                        if (document.Type == 1)
                        {
                            document.Type = 2;
                        }
                        else if (document.Type == 6)
                        {
                            document.Type = 7;
                        }

                        document.Path = Path.Combine(root, document.Path);
                    }
                }
            }

            // A result with an empty ID comes back as null rather than an empty ModelDocument.
            return document.ID != string.Empty ? document : null;
        }

        internal static ModelDocument PopulateModelDoc(DataRow docRow, DAFolderType type)
        {
            Dictionary<string, string> propDbInfo = WestDataUtils.GetPropertyDBNameInfo(typeof (ModelDocument));

            ModelDocument document = new ModelDocument();

            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                DraftingConfig dfConfig = DraftingConfig.Instance;

                string root = type == DAFolderType.UserFileRoot || type == DAFolderType.UserFolder ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

                foreach (KeyValuePair<string, string> info in propDbInfo)
                {
                    if (!DBNull.Value.Equals(docRow[info.Value]))
                    {
                        document[info.Key] = docRow[info.Value];
                    }
                }

                // This overload sets Type from the caller's type argument and does not apply the
                // 1→2 and 6→7 mapping used by the query overloads.
                document.Type = (int)type;
                document.Path = Path.Combine(root, document.Path);
            }

            return document.ID != string.Empty ? document : null;
        }

        internal static List<ModelDocument> PopulateModelDocs(Folder folder, List<string> names)
        {
            Dictionary<string, string> propDbInfo = WestDataUtils.GetPropertyDBNameInfo(typeof (ModelDocument));

            var models = new List<ModelDocument>();

            DraftingConfig dfConfig = DraftingConfig.Instance;
            // The root comes from the folder's own type: 1 or 2 uses UserFileRoot.
            string root = folder.Type == 2 ||  folder.Type == 1 ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

            // Matching rows come from the named-document query for this folder; each row becomes
            // one ModelDocument.
            using (DataTable folderTable = GetModelDocs(folder, names.ToList()))
            {
                for (int j = 0; j < folderTable.Rows.Count; j++)
                {
                    var doc = new ModelDocument();

                    foreach (KeyValuePair<string, string> info in propDbInfo)
                    {
                        if (!DBNull.Value.Equals(folderTable.Rows[j][info.Value]))
                        {
                            doc[info.Key] = folderTable.Rows[j][info.Value];
                        }
                    }

                    // Stored types 1 and 6 are mapped to 2 and 7, as in PopulateModelDoc.
                    if (doc.Type == 1)
                    {
                        doc.Type = 2;
                    }
                    else if (doc.Type == 6)
                    {
                        doc.Type = 7;
                    }

                    doc.Path = Path.Combine(root, doc.Path);
                    models.Add(doc);
                }
            }

            // No matches give null rather than an empty list, so callers must check for null.
            return models.Count > 0 ? models : null;
        }

        internal static List<ModelDocument> PopulateModelDocs(List<string> docIDs, DAFolderType type)
        {
            Dictionary<string, string> propDbInfo = WestDataUtils.GetPropertyDBNameInfo(typeof (ModelDocument));

            var models = new List<ModelDocument>();

            DraftingConfig dfConfig = DraftingConfig.Instance;
            string root = type == DAFolderType.UserFileRoot ||  type == DAFolderType.UserFolder ? dfConfig.UserFileRoot : dfConfig.LocalFileRoot;

            // Loads the documents for the given IDs in one query and maps each row.
            using (DataTable folderTable = GetModelDocs(docIDs, type))
            {
                for (int j = 0; j < folderTable.Rows.Count; j++)
                {
                    var doc = new ModelDocument();

                    foreach (KeyValuePair<string, string> info in propDbInfo)
                    {
                        if (!DBNull.Value.Equals(folderTable.Rows[j][info.Value]))
                        {
                            doc[info.Key] = folderTable.Rows[j][info.Value];
                        }
                    }

                    if (doc.Type == 1)
                    {
                        doc.Type = 2;
                    }
                    else if (doc.Type == 6)
                    {
                        doc.Type = 7;
                    }

                    // Each path is re-rooted against the root chosen from the type argument.
                    doc.Path = Path.Combine(root, doc.Path);
                    models.Add(doc);
                }
            }

            // Returns null instead of an empty list when no IDs matched.
            return models.Count > 0 ? models : null;
        }

        #endregion

        #region RestClient-Related Methods

        internal static void DeleteAllRules()
        {
            // The six delete commands run in this listed order on one connection.
            List<KeyValuePair<Guid, string>> deleteQueries =
                new List<KeyValuePair<Guid, string>>
                    {
                        DASqlCommands.DeleteRules,
                        DASqlCommands.DeleteDocumentTypes,
                        DASqlCommands.DeleteCourts,
                        DASqlCommands.DeleteJurisCourts,
                        DASqlCommands.DeleteJurisDocTypes,
                        DASqlCommands.DeleteJurisdictions
                    };

            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(DraftingConfig.Instance.LocalDBType, DraftingConfig.Instance.LocalConnectionString);

            try
            {
                foreach (KeyValuePair<Guid, string> keyValuePair in deleteQueries)
                {
                    // An exception stops the remaining deletes; the finally block still closes the
                    // connection.
                    dbo.ExecuteKnownCommand(keyValuePair.Key);
                }
            }
            finally
            {
                dbo.CloseConnection();
            }
        }

        internal static string GetCourt(Guid courtID)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectCourtCmd;

            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
            // The court ID is bound as the single value. The result holds one row per document
            // type of that court.
            List<object> sqlVals = new List<object> {courtID};

            Court court = new Court();
            List<DocumentType> docTypes = new List<DocumentType>();

            using (DataTable courtDt =
                GetDataTable(keyValuePair.Key, sqlParams, sqlVals))
            {
                if (courtDt.Rows.Count > 0)
                {
                    // Court fields come from the first row only; every row repeats the court's own
                    // columns.
                    court = PopulateCourt(courtDt.Rows[0]);

                    // Drops column 0 and renames the joined "ID1" column to "ID", so
                    // PopulateDocType reads each document type's own ID under the name its column
                    // map expects.
                    courtDt.Columns.Remove(courtDt.Columns[0]);
                    courtDt.Columns["ID1"].ColumnName = "ID";

                    for (int i = 0; i < courtDt.Rows.Count; i++)
                    {
                        docTypes.Add(PopulateDocType(courtDt.Rows[i]));
                    }
                }
            }
            
            // A court with no rows stays a blank Court, and DocTypes is assigned only when at
            // least one type was read.
            if (docTypes.Count > 0)
            {
                court.DocTypes = docTypes.ToArray();
            }

            return court.ToJsonString();
        }

        internal static string GetTopCourts(int numToSelect)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectCourtsLastAccessedCmd;

            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
            // numToSelect is bound as the only value; the command decides how many courts are
            // returned and in what order.
            List<object> sqlVals = new List<object> {numToSelect};

            List<Court> courtList = new List<Court>();
            CourtList top = new CourtList();

            using (DataTable courtDt =
                GetDataTable(keyValuePair.Key, sqlParams, sqlVals))
            {
                for (int i = 0; i < courtDt.Rows.Count; i++)
                {
                    courtList.Add(PopulateCourt(courtDt.Rows[i]));
                }
            }

            // Attaches document types to all returned courts with one extra query instead of one
            // query per court.
            PopulateDocTypes(ref courtList);

            top.Courts = courtList.ToArray();
            return top.ToJsonString();
        }

        /// <summary>
        /// This method selects the court records of a given jurisdiction and returns them in JSON format.
        /// </summary>
        /// <param name="stateAbbreviation">Jurisdiction to filter court records</param>
        /// <returns>JSON of selected court record(s)</returns>
        internal static string GetAllCourtsByState(string stateAbbreviation)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectCourtsCmd;

            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
            // The state abbreviation is bound as the only value. Courts returned here carry no
            // document types.
            List<object> sqlVals = new List<object> {stateAbbreviation};

            List<Court> courtList = new List<Court>();
            CourtList top = new CourtList();

            using (DataTable courtDt =
                GetDataTable(keyValuePair.Key, sqlParams, sqlVals))
            {
                for (int i = 0; i < courtDt.Rows.Count; i++)
                {
                    courtList.Add(PopulateCourt(courtDt.Rows[i]));
                }
            }

            top.Courts = courtList.ToArray();
            return top.ToJsonString();
        }

        internal static Ruleset GetRuleset(string rulesetID)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.SelectRulesetCmd;

            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
            // The ruleset ID is bound as the single value.
            List<object> sqlVals = new List<object> {rulesetID};

            Ruleset rule;

            using (DataTable rulesetDt =
                GetDataTable(keyValuePair.Key, sqlParams, sqlVals))
            {
                // Reads row 0 without checking the count, so an unknown ruleset ID throws
                // IndexOutOfRangeException. The court's last-accessed time is recorded before the
                // ruleset is built.
                UpdateCourtLastAccessed((Guid) rulesetDt.Rows[0]["CourtID"]);
                rule = PopulateRuleset(rulesetDt.Rows[0]);
            }

            return rule;
        }

        internal static void UpdateCourtLastAccessed(Guid courtID)
        {
            KeyValuePair<Guid, string> keyValuePair =
                DASqlCommands.UpdateCourtsLastAccessedCmd;

            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
            // Values pair with parsed parameter names by position: the update takes the time first
            // and then the court ID.
            List<object> sqlVals = new List<object> {DateTime.Now, courtID};

            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(DraftingConfig.Instance.LocalDBType, DraftingConfig.Instance.LocalConnectionString);

            int rowsAffected;

            try
            {
                rowsAffected =
                    dbo.ExecuteKnownCommand(keyValuePair.Key, sqlParams, sqlVals);

                // No updated row means the court has no last-accessed record yet, so one is
                // inserted on the same connection.
                if (rowsAffected < 1)
                {
                    keyValuePair =
                        DASqlCommands.InsertCourtLastAccessedCmd;

                    sqlParams = WestDataUtils.ParseOutSqlParameters(keyValuePair.Value);
                    // The insert command takes its values in the reverse order, court ID first.
                    sqlVals = new List<object> {courtID, DateTime.Now};

                    dbo.ExecuteKnownCommand(keyValuePair.Key, sqlParams, sqlVals);
                }
            }
            finally
            {
                dbo.CloseConnection();
            }
        }

        #endregion

        #region Private Methods - Database-Related

        private static bool RunSyncScripts(IWestDatabaseObject dbo)
        {
            // Applies four schema scripts in a fixed order and stops with false at the first
            // script the database object rejects.
            string script = SQLScripts.SQLScripts.wsfdb_dbo_Jurisdiction;
            if (!dbo.CreateSchema(script))
            {
                return false;
            }

            script = SQLScripts.SQLScripts.wsfdb_dbo_Court;
            if (!dbo.CreateSchema(script))
            {
                return false;
            }

            script = SQLScripts.SQLScripts.wsfdb_dbo_DocumentType;
            if (!dbo.CreateSchema(script))
            {
                return false;
            }

            script = SQLScripts.SQLScripts.wsfdb_dbo_Rules;
            if (!dbo.CreateSchema(script))
            {
                return false;
            }

            return true;
        }

        private static bool RunLatestScripts(IWestDatabaseObject dbo, int lastID)
        {
            string script = Scripts.Scripts.DASchemaCreatorScript;
            // The parser splits the schema script into sections, each tagged with a LatestID that
            // is compared against the stored version.
            SqlScriptParser scriptParser = new SqlScriptParser(script);
            var scriptSections = scriptParser.ScriptSections;

            foreach (SqlScriptParser.ScriptSection section in scriptSections)
            {
                if (section.LatestID > lastID)
                {
                    // Sections are applied in script order, and the first failure stops the run
                    // with false.
                    if (!dbo.CreateSchema(section.Script))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static bool RunDataScripts(IWestDatabaseObject dbo)
        {
            try
            {
                // Two seed scripts are run, each split into sections by the same parser as the
                // schema script.
                string script = Scripts.Scripts.DASqlServerInit_0;
                string sample = Scripts.Scripts.DASqlServerInit_1;

                    var scripts =
                        new List<string> {script, sample};

                foreach (string sqlScript in scripts)
                {
                    SqlScriptParser sqlScriptParser = new SqlScriptParser(sqlScript);
                    var scriptSections = sqlScriptParser.ScriptSections;

                    foreach (SqlScriptParser.ScriptSection section in scriptSections)
                    {
                        if (!dbo.CreateSchema(section.Script))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch
            {
                // Exceptions from parsing or execution are swallowed; CreateDatabase then reports
                // failure.
                return false;
            }
        }

        private static void ExecuteDBFolderCmd(KeyValuePair<Guid, string> sql, List<Folder> folders)
        {
            WestDatabaseType dbType = DraftingConfig.Instance.LocalDBType;
            string connectionString = DraftingConfig.Instance.LocalConnectionString;

            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(dbType, connectionString);

            // Parses parameter names once per command and reuses them for every folder.
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);

            try
            {
                foreach (Folder folder in folders)
                {
                    List<object> sqlVals = GetFolderParamValues(sqlParams, folder);
                    // Runs the command once per folder on the shared connection.
                    dbo.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
                }
            }
            finally
            {
                dbo.CloseConnection();
            }
        }

        private static void ExecuteDBModelDocCmd(KeyValuePair<Guid, string> sql, List<ModelDocument> docs)
        {
            WestDatabaseType dbType = DraftingConfig.Instance.LocalDBType;
            string connectionString = DraftingConfig.Instance.LocalConnectionString;

            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(dbType, connectionString);

            // One parse serves the whole batch, with values rebuilt for each document.
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);

            try
            {
                foreach (ModelDocument doc in docs)
                {
                    List<object> sqlVals = GetDocParamValues(sqlParams, doc);
                    // An exception stops the rest of the batch; the connection is still closed in
                    // finally.
                    dbo.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
                }
            }
            finally
            {
                dbo.CloseConnection();
            }
        }

        private static List<object> GetFolderParamValues(List<string> paramNames, Folder folder)
        {
            List<object> values = new List<object>();

            foreach (string name in paramNames)
            {
                //Assuming all parameter names will start with an @
                var val = folder[name.Substring(1)];
                // The leading character of each parameter name is dropped before the indexer
                // lookup, so "@ParentFolderID" reads "ParentFolderID". Values are added as
                // returned, so a null is passed on as null.
                values.Add(val);
            }

            return values;
        }

        private static List<object> GetDocParamValues(List<string> paramNames, ModelDocument doc)
        {
            List<object> values = new List<object>();

            foreach (string name in paramNames)
            {
                //Assuming all parameter names will start with an @
                var val = doc[name.Substring(1)] ?? DBNull.Value;
                // Unlike GetFolderParamValues, a null property value is replaced with DBNull.Value
                // before binding.
                values.Add(val);
            }

            return values;
        }

        #endregion

        #region Private Methods - Database-Related

        private static DataTable GetDataTable(Guid sqlKey)
        {
            // Convenience overload that runs against the configured Local DB.
            WestDatabaseType dbType = DraftingConfig.Instance.LocalDBType;
            string connectionString = DraftingConfig.Instance.LocalConnectionString;

            return GetDataTable(sqlKey, dbType, connectionString);
        }

        private static DataTable GetDataTable(Guid sqlKey, WestDatabaseType dbType, string connectionString)
        {
            // Each call opens its own connection and closes it in finally, even when the query
            // throws.
            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(dbType, connectionString);

            try
            {
                return dbo.GetDataTable(sqlKey);
            }
            finally
            {
                dbo.CloseConnection();
            }
        }

        private static DataTable GetDataTable(Guid sqlKey, List<string> sqlParams, List<object> sqlVals)
        {
            // Uses the configured Local DB, with the parsed parameter names and values paired by
            // position.
            WestDatabaseType dbType = DraftingConfig.Instance.LocalDBType;
            string connectionString = DraftingConfig.Instance.LocalConnectionString;

            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(dbType, connectionString);

            try
            {
                return dbo.GetDataTable(sqlKey, sqlParams, sqlVals);
            }
            finally
            {
                dbo.CloseConnection();
            }
        }

        private static void InsertInitialFolders(WestDatabaseType dbType, string connectionString)
        {
            WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
            IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(dbType, connectionString);

            // Entry and exit are logged, and the exit entry is written in finally so it appears
            // even on failure.
            DraftingLog.Instance.LogEntry("InsertInitialFolders");
            try
            {
                // Seeding happens only when the folder query returns no rows, so repeated creation
                // calls do not duplicate folders.
                using (DataTable dt = dbo.GetDataTable(DASqlCommands.SelectTopThreeFoldersCmd.Key))
                {
                    if (dt.Rows.Count < 1)
                    {
                        var folders = CreateLocalDBFolders();

                        if (folders.Count > 0)
                        {
                            // Inserts through a second connection while this one is still open,
                            // targeting the same database.
                            InsertFolders(folders, dbType, connectionString);
                        }
                    }
                }
            }
            finally
            {
                DraftingLog.Instance.LogExit("exiting InsertInitialFolders...");
                dbo.CloseConnection();
            }
        }

        private static List<Folder> CreateLocalDBFolders()
        {
            DraftingConfig dfConfig = DraftingConfig.Instance;

            // Configured paths are trimmed so that the root-prefix checks and name extraction do
            // not see stray spaces.
            string dbPath = dfConfig.LocalFileRoot.Trim();
            string templatePath = dfConfig.TemplatesFolder.Trim();
            string samplePath = dfConfig.SampleDocsFolder.Trim();

            List<Folder> folders = new List<Folder>();

            // The root folder's ID is kept so the templates and sample folders can name it as
            // their parent.
            Guid ID = Guid.NewGuid();
            Folder folder = CreateInitialFolder(dbPath, ID, Guid.Empty, DAFolderType.LocalFileRoot);
            Folder tempFolder = CreateInitialFolder(templatePath, Guid.NewGuid(), ID, DAFolderType.DefaultDocRoot);
            Folder sampleFolder = CreateInitialFolder(samplePath, Guid.NewGuid(), ID, DAFolderType.SampleDocs);

            // The LocalFileRoot folder must stay first: InsertFolders picks the root and user
            // stamping from the first folder's type.
            folders.Add(folder);
            folders.Add(tempFolder);
            folders.Add(sampleFolder);
            // The content updates file templates and sample documents under these folders (032 walks up to them).
            folders.Add(CreateInitialFolder(Path.Combine(templatePath, "State"), Guid.NewGuid(), tempFolder.ID, DAFolderType.StateTemplatesReady));
            folders.Add(CreateInitialFolder(Path.Combine(templatePath, "Federal"), Guid.NewGuid(), tempFolder.ID, DAFolderType.FederalTemplatesReady));
            folders.Add(CreateInitialFolder(Path.Combine(samplePath, "State"), Guid.NewGuid(), sampleFolder.ID, DAFolderType.StateSampleDocsReady));
            folders.Add(CreateInitialFolder(Path.Combine(samplePath, "Federal"), Guid.NewGuid(), sampleFolder.ID, DAFolderType.FederalSampleDocsReady));

            return folders;
        }

        private static Court PopulateCourt(DataRow courtRow)
        {
            Dictionary<string, string> propDbInfo =
                WestDataUtils.GetPropertyDBNameInfo(typeof (Court));

            // Returns null when the column map is null or empty.
            Court court = null;

            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                court = new Court();

                foreach (KeyValuePair<string, string> info in propDbInfo)
                {
                    if (!DBNull.Value.Equals(courtRow[info.Value]))
                    {
                        court[info.Key] = courtRow[info.Value];
                    }
                }
            }

            return court;
        }

        private static DocumentType PopulateDocType(DataRow docTypeRow)
        {
            Dictionary<string, string> propDbInfo =
                WestDataUtils.GetPropertyDBNameInfo(typeof (DocumentType));

            // Stays null when the column map is missing, so the null is passed on to the caller.
            DocumentType docType = null;

            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                docType = new DocumentType();

                foreach (KeyValuePair<string, string> info in propDbInfo)
                {
                    if (!DBNull.Value.Equals(docTypeRow[info.Value]))
                    {
                        docType[info.Key] = docTypeRow[info.Value];
                    }
                }
            }

            return docType;
        }

        private static Ruleset PopulateRuleset(DataRow rulesetRow)
        {
            Dictionary<string, string> propDbInfo =
                WestDataUtils.GetPropertyDBNameInfo(typeof (Ruleset));

            // A missing or empty column map gives a null ruleset.
            Ruleset rule = null;

            if (propDbInfo != null && propDbInfo.Count > 0)
            {
                rule = new Ruleset();

                foreach (KeyValuePair<string, string> info in propDbInfo)
                {
                    if (!DBNull.Value.Equals(rulesetRow[info.Value]))
                    {
                        rule[info.Key] = rulesetRow[info.Value];
                    }
                }
            }

            return rule;
        }

        private static void PopulateDocTypes(ref List<Court> courtList)
        {
            // No courts means no query.
            if (courtList.Count > 0)
            {
                // Court IDs are turned into strings for the command builder, giving one query for
                // all courts.
                string[] courtIDs = courtList.Select(c => c.ID.ToString()).ToArray();

                KeyValuePair<Guid, string> keyValuePair;

                keyValuePair =
                    DASqlCommands.SelectDocTypesCmd(courtIDs);

                WestConnectionFactory westConnectionFactory = new WestConnectionFactory();
                IWestConnectionObject dbo = westConnectionFactory.GetConnectionObject(DraftingConfig.Instance.LocalDBType, DraftingConfig.Instance.LocalConnectionString);

                try
                {
                    using (DataTable docTypeDt =
                        dbo.GetDataTable(keyValuePair.Key))
                    {
                        foreach (Court current in courtList)
                        {
                            // Rows for each court are picked with a DataTable filter on CourtID.
                            // Example: a court whose ID is g gives the filter CourtID = 'g'.
                            string filter =
                                string.Format("CourtID = '{0}'", current.ID.ToString());

                            DataRow[] rows =
                                docTypeDt.Select(filter);

                            List<DocumentType> docTypes =
                                rows.Select(PopulateDocType).ToList();

                            // Courts with no matching rows keep whatever DocTypes they already
                            // had.
                            if (docTypes.Count > 0)
                            {
                                current.DocTypes = docTypes.ToArray();
                            }
                        }
                    }
                }
                finally
                {
                    dbo.CloseConnection();
                }
            }
        }

        #endregion

        #endregion
    }
}
