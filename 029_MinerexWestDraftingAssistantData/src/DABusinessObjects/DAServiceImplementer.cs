/*
 * Serves the host's requests on the drafting store: folders and documents kept both as directories
 * and files on disk and as rows in the local database, the database itself, per-user settings, and
 * calls to the drafting service. Most folder and document changes touch the disk first and the
 * rows after, so in those a failing file operation leaves the rows as they were. Moves are built
 * from a copy followed by a delete of the source, and tree answers come from the recursive Level,
 * which fills FolderLevel nodes. All service calls go through one gateway, created on first use
 * and kept in a static field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Web.Script.Serialization;
using Microsoft.Win32;
using Minerex.West.DataAccess;
using Minerex.West.Drafting.ServiceIntegration;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>A folder's next levels for the host: its sub-folders (each with theirs) and its documents.</summary>
    [DataContract]
    class FolderLevel
    {
        [DataMember] public Folder Folder { get; set; }
        /// <summary>
        /// Filled only for levels the request expands; the deepest requested level lists its
        /// sub-folders as entries holding just Folder, with Folders and Documents left null.
        /// </summary>
        [DataMember] public FolderLevel[] Folders { get; set; }
        [DataMember] public ModelDocument[] Documents { get; set; }
    }

    /// <summary>
    /// What the façade (DraftingDataFactory) asks of the store: folders and documents in the local database and on
    /// disk, the database itself, settings, and the drafting service through the gateway.
    /// Types are DAFolderType numbers; ids are the folders' and documents' ids as text; answers are JSON.
    /// </summary>
    internal static class DAServiceImplementer
    {
        /// <summary>
        /// Null until Gateway is first read; from then on every service call in this class shares
        /// the same instance, and with it its CurrentSession.
        /// </summary>
        private static DraftingServicesGateway _gateway;
        /// <summary>
        /// One serializer for the dictionary answers built here and for reading the
        /// duplicate-folder JSON passed to the WithDuplicates methods.
        /// </summary>
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        private static DraftingServicesGateway Gateway { get { return _gateway ?? (_gateway = new DraftingServicesGateway()); } }

        #region Application

        /// <summary>
        /// Reads Config afresh on each call; the version is this assembly's, not the host's.
        /// </summary>
        internal static string GetUIAppInfo()
        {
            Config config = new Config();
            return Json.Serialize(new Dictionary<string, object>
            {
                { "Version", typeof(DAServiceImplementer).Assembly.GetName().Version.ToString() },
                { "UserID", config.UserID }, { "DocAccess", config.DocAccess }, { "LawType", config.LawType }, { "IsWin64", IsWin64() }
            });
        }

        // The host applications (e.g. "WINWORD.EXE") without an App Paths registration.
        internal static ArrayList GetNonInstalledApps(ArrayList apps)
        {
            // Returns a new list; the list passed in is left as given.
            var missing = new ArrayList();
            // Each name is appended to the App Paths key under HKEY_LOCAL_MACHINE; OpenSubKey
            // answers null when that key is absent, which is what marks a name as missing, and the
            // using disposes the key when one was found.
            foreach (object app in apps)
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + app))
                    if (key == null) missing.Add(app);
            return missing;
        }

        internal static string GetPanelContent(string fileName)
        {
            // With no BinPath, Path.Combine with an empty first part returns fileName alone, so it
            // is read relative to the process's current directory; a missing file throws.
            return File.ReadAllText(Path.Combine(new Config().BinPath ?? string.Empty, fileName));
        }

        internal static bool IsWin64() { return Environment.Is64BitOperatingSystem; }

        internal static void OpenSearchWindow() { Process.Start(new Config().WestlawSearchURL); }

        internal static void AddToRightClickInExplorer(string menuName, string command)
        {
            // CreateSubKey opens the key or makes it with any missing parents; under
            // Classes\*\shell for the current user the entry shows on the context menu of every
            // file type, and the key's default value (empty name) is the command line run.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\*\shell\" + menuName + @"\command"))
                key.SetValue(string.Empty, command);
        }

        /// <summary>
        /// A new Crypto per call, always AES over UTF-8 text; Decrypt below uses the same settings,
        /// which it needs to read what this writes.
        /// </summary>
        internal static string Encrypt(string value) { return new Crypto.Crypto(Crypto.CryptoType.AES, Encoding.UTF8).Encrypt(value); }

        internal static string Decrypt(string value) { return new Crypto.Crypto(Crypto.CryptoType.AES, Encoding.UTF8).Decrypt(value); }

        internal static void SetOnePassUsernameInCurrentUserRegistry(string username) { new WsfConfig().OnePassUserName = username; }

        internal static void SetOnePassPasswordInCurrentUserRegistry(string password) { new WsfConfig().OnePassPassword = password; }

        #endregion

        #region Database and paths

        internal static bool CreateDatabase() { return Database.CreateDatabase(); }

        internal static bool CreateDatabase(string connectionString, WestDatabaseType dbType) { return Database.CreateDatabase(dbType, connectionString); }

        internal static bool CreateDatabase(string docAccessPath)
        {
            // The path is written to Config before the parameterless CreateDatabase runs, since
            // that call takes no path of its own.
            new Config().DocAccess = docAccessPath;
            return Database.CreateDatabase();
        }

        internal static bool DeleteLocalStore()
        {
            return DeleteLocalStore(DraftingConfig.Instance.LocalConnectionString, DraftingConfig.Instance.LocalDBType);
        }

        internal static bool DeleteLocalStore(string connectionString, WestDatabaseType dbType)
        {
            // Works on whatever store the arguments name, not only the one the static Database
            // wraps; the answer is that object's DeleteDatabase result.
            return new WestDatabaseFactory(dbType, connectionString).GetDatabaseObject().DeleteDatabase();
        }

        // Backups go into the store's data folder, made when missing.
        internal static bool BackUpDatabase()
        {
            // CreateDirectory does nothing when the folder is already there, and makes every
            // missing parent.
            Directory.CreateDirectory(Path.Combine(DraftingConfig.Instance.LocalFileRoot, DraftingConfig.Instance.DataFolder));
            return Database.BackUpDatabase();
        }

        internal static bool RestoreDatabase(string backupName) { return Database.RestoreDatabase(backupName); }
        internal static bool CompactDatabase() { return Database.CompactDatabase(); }
        internal static bool ShrinkDatabase() { return Database.ShrinkDatabase(); }
        internal static bool ResetContentDate() { return Database.ResetContentDate(); }
        internal static void UpdateRootFolderPath() { Database.UpdateRootFolderPath(); }

        internal static string GetDBBackupList()
        {
            string dir = Path.Combine(DraftingConfig.Instance.LocalFileRoot, DraftingConfig.Instance.DataFolder);
            // Each sub-folder of the data folder stands for one backup, and its name is listed
            // with '!' turned into ':' (a folder x!y lists as x:y), since ':' can't be part of a
            // Windows folder name. No data folder gives an empty list rather than an error.
            string[] names = Directory.Exists(dir) ? Directory.GetDirectories(dir).Select(d => Path.GetFileName(d).Replace('!', ':')).ToArray() : new string[0];
            return new DbBackupList { Names = names }.ToJsonString();
        }

        // A shared SQL Server store: the values the connection string is built from.
        internal static void SetConnectionString(string dbUserName, string dbPassword, string serverName, string dbInstanceName)
        {
            Config config = new Config();
            config.DBUserName = dbUserName;
            config.DBPassword = dbPassword;
            config.ServerName = serverName;
            config.DBInstanceName = dbInstanceName;
            // The store type is switched to SQL Server along with the values, so these settings
            // apply to a shared server store.
            config.LocalDBType = (int)WestDatabaseType.SQLServer;
        }

        internal static void CreateDirectory(string path) { Directory.CreateDirectory(path); }

        internal static bool DeleteFileFromDirectory(string path)
        {
            // False only when no file was there; a delete that fails throws instead.
            if (!File.Exists(path)) return false;
            File.Delete(path);
            return true;
        }

        /// <summary>
        /// Makes the temporary folder when missing and returns its full path.
        /// </summary>
        internal static string GetTempFolderPath() { return Directory.CreateDirectory(DraftingConfig.Instance.TempFilePath).FullName; }
        internal static string GetUserFolderRoot() { return DraftingConfig.Instance.UserFileRoot; }
        internal static string GetLocalRootPath() { return DraftingConfig.Instance.LocalFileRoot; }
        internal static string GetDocAccessPath() { return new Config().DocAccess; }

        // The user's own root folder: on disk and as the one UserFileRoot row of this user (stored with an empty path).
        internal static void InitializeUser()
        {
            Config config = new Config();
            // An empty UserID is filled with the Windows account name before it names the root
            // row.
            if (string.IsNullOrEmpty(config.UserID)) config.UserID = Environment.UserName;
            Directory.CreateDirectory(DraftingConfig.Instance.UserFileRoot);
            // The row is added only when the user has no folder rows at all; once any exists,
            // later calls change nothing in the database.
            using (DataTable rows = Database.GetUserFolders())
                if (rows.Rows.Count == 0)
                    Database.InsertFolder(new Folder { ID = Guid.NewGuid(), Name = config.UserID, Path = string.Empty, Type = (int)DAFolderType.UserFileRoot });
        }

        #endregion

        #region Service

        /// <summary>
        /// Reading this creates the gateway when it doesn't exist yet, as every member of this
        /// region does.
        /// </summary>
        internal static Session CurrentSession { get { return Gateway.CurrentSession; } }
        internal static string CreateSamlToken() { return Gateway.CreateSamlToken(); }
        internal static void DeleteSamlToken() { Gateway.DeleteSamlToken(); }
        internal static string GetTransferToken() { return Gateway.GetTransferToken(); }
        internal static string GetProductTransferToken(string productId) { return Gateway.GetProductTransferToken(productId); }
        internal static string CreateOnePassSamlToken() { return Gateway.CreateOnePassSamlToken(); }
        internal static void DeleteOnePassSamlToken() { Gateway.DeleteOnePassSamlToken(); }
        internal static string GetOnePassTransferToken() { return Gateway.GetOnePassTransferToken(); }
        /// <summary>
        /// Answers through the same gateway call as GetProductTransferToken, so both give the same
        /// result for a product id.
        /// </summary>
        internal static string NewGetOnePassTransferToken(string productId) { return Gateway.GetProductTransferToken(productId); }
        internal static string GetOnePassProducts() { return Gateway.GetOnePassProducts(); }
        internal static string GetOnePassProductsFromProfile(string identifier) { return Gateway.GetOnePassProductsFromProfile(identifier); }
        internal static string GetOnePassProfile() { return Gateway.GetOnePassProfile(); }
        internal static void ResetOnePassUser() { Gateway.ResetOnePassUser(); }
        internal static void UpdateWestLawContent(object callbackObj) { Gateway.UpdateMetadata(callbackObj); }
        internal static void ProcessMetadataStream(Stream data, LawType lawType) { Gateway.ProcessMetadataStream(data, lawType); }

        // Registers the OnePass user with the product's licence key; the licence server decides.
        internal static bool OnePassRegistration()
        {
            Config config = new Config();
            ResponseLicense response = new ServiceManager().GetRegistration(config.OnePassUserName, config.OnePassPassword, config.LicenseKey);
            // False when the server gives no response, a response without a user, or a user not
            // marked valid.
            return response != null && response.user != null && response.user.isValid;
        }

        // Asks for the OnePass credentials (message on top) and keeps them; returns the user name, or null when cancelled.
        internal static string LaunchOnePassDialog(string message)
        {
            using (var dialog = new UI.OnePassDialog(message))
            {
                // Any result but OK, cancel included, returns null and stores nothing.
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return null;
                Config config = new Config();
                config.OnePassUserName = dialog.UserName;
                config.OnePassPassword = dialog.Password;
                // The gateway's OnePass user is reset only after the new credentials are in
                // Config.
                ResetOnePassUser();
                return dialog.UserName;
            }
        }

        /// <summary>
        /// Same dialog with a fixed sign-in prompt; the entered name is dropped.
        /// </summary>
        internal static void ShowOnePassDialog() { LaunchOnePassDialog("Sign in with your OnePass user name and password."); }

        internal static string GetRuleSet(string rulesetID)
        {
            Ruleset rules = Database.GetRuleset(rulesetID);
            // The rules text comes from the service only when the database copy is empty; what is
            // read goes into the JSON answer but is not written back here, so each call with an
            // empty copy asks the service again. A null stream leaves Rules empty.
            if (string.IsNullOrEmpty(rules.Rules))
                using (Stream s = Gateway.GetRulesDocStream(rulesetID))
                    if (s != null) rules.Rules = new StreamReader(s).ReadToEnd();
            return rules.ToJsonString();
        }

        #endregion

        #region Folders

        /// <summary>
        /// A plain cast: any number becomes a DAFolderType, known or not.
        /// </summary>
        private static DAFolderType T(int type) { return (DAFolderType)type; }

        /// <summary>
        /// Documents of these types are never fetched from the drafting service when missing on
        /// disk (see GetDocument and CopyDocument).
        /// </summary>
        private static bool IsUser(int type) { return type == (int)DAFolderType.UserFileRoot || type == (int)DAFolderType.UserFolder; }

        // Folders made under a root are of the root's folder type (1 -> 2, 6 -> 7).
        private static int ChildType(int type) { return type == (int)DAFolderType.UserFileRoot ? (int)DAFolderType.UserFolder : type == 6 ? 7 : type; }

        /// <summary>
        /// new Guid throws FormatException when folderID isn't GUID text.
        /// </summary>
        private static Folder FolderOf(string folderID, int type) { return Database.PopulateFolder(new Guid(folderID), T(type)); }

        internal static string GetFolder(string folderPath, int type) { return Database.PopulateFolder(folderPath, T(type)).ToJsonString(); }

        internal static string GetFolderPath(string folderID, int type) { return FolderOf(folderID, type).Path; }

        internal static string GetFolderProperties(string folderID, int type)
        {
            Folder folder = FolderOf(folderID, type);
            // A folder missing on disk gets a placeholder creation time from DirectoryInfo rather
            // than an error. The two counts come from the database, not the disk.
            var dir = new DirectoryInfo(folder.Path);
            return Json.Serialize(new Dictionary<string, object>
            {
                { "ID", folderID }, { "Name", folder.Name }, { "Path", folder.Path }, { "Created", dir.CreationTime.ToString("s") },
                { "Folders", Database.PopulateChildFolders(folder.ID, T(type)).Count }, { "Documents", Database.GetFolderFiles(folder).Rows.Count }
            });
        }

        internal static string CreateFolder(string name, string parentFolderID, int type, bool returnFolderID, bool ignoreExisting)
        {
            Folder parent = FolderOf(parentFolderID, type);
            // The name is matched ignoring case, as Windows folder names are.
            Folder folder = Database.PopulateChildFolders(parent.ID, T(type)).FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
            // With ignoreExisting the folder found is returned as it is, and nothing is made.
            if (folder != null && !ignoreExisting) throw new Exception("A folder named " + name + " already exists.");
            if (folder == null)
            {
                // Type comes from the parent via ChildType, not from the type argument, which only
                // locates the parent.
                folder = new Folder { ID = Guid.NewGuid(), Name = name, Type = ChildType(parent.Type), ParentFolderID = parent.ID, Path = Path.Combine(parent.Path, name) };
                // The directory is made before the row is inserted, so a failing create leaves no
                // row behind.
                Directory.CreateDirectory(folder.Path);
                // Path is kept before InsertFolder and put back after, so the answer carries the
                // full disk path whatever the insert leaves in the object.
                string fullPath = folder.Path;
                Database.InsertFolder(folder);
                folder.Path = fullPath;
            }
            // CopyFolder asks for the id form so it can look the folder up again.
            return returnFolderID ? folder.ID.ToString() : folder.ToJsonString();
        }

        internal static string RenameFolder(string folderID, int type, string newName)
        {
            Folder folder = FolderOf(folderID, type);
            // TrimEnd drops a trailing separator so GetDirectoryName yields the parent, not the
            // folder itself: C:\Docs\A\ trims to C:\Docs\A, whose parent C:\Docs with newName B
            // gives C:\Docs\B.
            string newPath = Path.Combine(Path.GetDirectoryName(folder.Path.TrimEnd(Path.DirectorySeparatorChar)), newName);
            // The disk move comes first; if it throws, no row has been changed.
            Directory.Move(folder.Path, newPath);
            RePath(folder, newName, folder.ParentFolderID, newPath, type);
            // Read back from the database, so the answer shows what RePath stored.
            return FolderOf(folderID, type).ToJsonString();
        }

        // Sets a folder's name, parent and path, and its sub-folders' paths below it.
        private static void RePath(Folder folder, string name, Guid parentID, string path, int type)
        {
            // Depth first: every sub-folder, at any depth, gets its parent's new path plus its own
            // name. Sub-folders are found by this folder's id, which doesn't change, so the order
            // of the updates doesn't affect the lookup.
            foreach (Folder child in Database.PopulateChildFolders(folder.ID, T(type)))
                RePath(child, child.Name, folder.ID, Path.Combine(path, child.Name), child.Type);
            folder.Name = name;
            folder.ParentFolderID = parentID;
            folder.Path = path;
            Database.UpdateFolder(folder);
        }

        internal static string MoveFolder(string folderID, int type, string targetParentFolderID, int targetType, bool overwriteExisting)
        {
            Folder source = FolderOf(folderID, type);
            // A folder is not moved into itself or below itself; moved into its own parent, it is copied onto itself and stays.
            if ((FolderOf(targetParentFolderID, targetType).Path + Path.DirectorySeparatorChar).StartsWith(source.Path + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                throw new Exception("A folder can't be moved into itself.");
            // Copy first, so the source is deleted only once the whole copy has completed.
            string copy = CopyFolder(folderID, type, targetParentFolderID, targetType, overwriteExisting);
            // Outside the parent case the source folder and its rows are deleted, so the ids in
            // the returned copy are the ones to use from then on.
            if (source.ParentFolderID != new Guid(targetParentFolderID)) DeleteFolder(folderID, type);
            return copy;
        }

        internal static string CopyFolder(string folderID, int type, string targetParentFolderID, int targetType, bool overwriteExisting)
        {
            Folder source = FolderOf(folderID, type);
            // overwriteExisting goes in as ignoreExisting: without it a folder of the same name
            // under the target throws; with it that folder is reused and the copies are merged
            // into it.
            string copyID = CreateFolder(source.Name, targetParentFolderID, targetType, true, overwriteExisting);
            // The copy's type is the target's ChildType, matching how CreateFolder typed it.
            Folder copy = FolderOf(copyID, ChildType(targetType));
            // Documents of this level first, then each sub-folder recursively into the copy; a
            // failure part way leaves what was copied so far.
            foreach (ModelDocument doc in DocsOf(source))
                CopyDocument(doc.ID, type, copyID, copy.Type, overwriteExisting);
            foreach (Folder child in Database.PopulateChildFolders(source.ID, T(type)))
                CopyFolder(child.ID.ToString(), child.Type, copyID, copy.Type, overwriteExisting);
            return FolderOf(copyID, copy.Type).ToJsonString();
        }

        // The duplicate is described by its folder JSON (ID, Type); it replaces what the target holds under its name.
        internal static string MoveFolderWithDuplicates(string jsonDupFolder, string targetParentFolderID, int targetType)
        {
            var dup = Json.Deserialize<Dictionary<string, object>>(jsonDupFolder);
            // The JSON needs ID and Type keys; Convert.ToInt32 takes the number whatever numeric
            // type the serializer produced. Duplicates are always overwritten.
            return MoveFolder(dup["ID"].ToString(), Convert.ToInt32(dup["Type"]), targetParentFolderID, targetType, true);
        }

        internal static string CopyFolderWithDuplicates(string jsonDupFolder, string targetParentFolderID, int targetType)
        {
            var dup = Json.Deserialize<Dictionary<string, object>>(jsonDupFolder);
            return CopyFolder(dup["ID"].ToString(), Convert.ToInt32(dup["Type"]), targetParentFolderID, targetType, true);
        }

        internal static void DeleteFolder(string folderID, int type)
        {
            Folder folder = FolderOf(folderID, type);
            // Sub-folders go first, depth first, so their documents and rows are removed before
            // this folder's.
            foreach (Folder child in Database.PopulateChildFolders(folder.ID, T(type)))
                DeleteFolder(child.ID.ToString(), child.Type);
            List<ModelDocument> docs = DocsOf(folder);
            // The document rows go before the disk tree; a failing directory delete leaves the
            // folder row but not its document rows.
            if (docs.Count > 0) Database.DeleteModelDocs(docs);
            // The recursive delete takes whatever files and folders remain on disk, recorded or
            // not.
            if (Directory.Exists(folder.Path)) Directory.Delete(folder.Path, true);
            Database.DeleteFolder(folder);
        }

        private static List<ModelDocument> DocsOf(Folder folder)
        {
            using (DataTable rows = Database.GetFolderFiles(folder))
                return rows.Rows.Cast<DataRow>().Select(r => Database.PopulateModelDoc(r, T(ChildType(folder.Type)))).ToList();
        }

        private static FolderLevel Level(Folder folder, int levels)
        {
            // Each expanded level carries its documents and one entry per sub-folder; with levels
            // above 1 each entry is expanded with one level fewer, otherwise it holds just the
            // folder. For levels = 2 the folder gets its documents and its sub-folders with
            // theirs, and their sub-folders appear as bare entries. Any value of 1 or below acts
            // as 1.
            var level = new FolderLevel { Folder = folder, Documents = DocsOf(folder).ToArray() };
            List<Folder> children = Database.PopulateChildFolders(folder.ID, T(folder.Type));
            // HasChildren is set only on folders expanded here; the bare entries of the last level
            // keep whatever value they were loaded with.
            folder.HasChildren = Database.FolderHasChildren(folder);
            level.Folders = levels > 1 ? children.Select(c => Level(c, levels - 1)).ToArray() : children.Select(c => new FolderLevel { Folder = c }).ToArray();
            return level;
        }

        private static Folder RootFolder()
        {
            // The root is the child of the empty id with type LocalFileRoot; First throws
            // InvalidOperationException when the database has none.
            using (DataTable rows = Database.GetChildFolders(Guid.Empty, DAFolderType.LocalFileRoot))
                return rows.Rows.Cast<DataRow>().Select(r => Database.PopulateFolder(r, DAFolderType.LocalFileRoot))
                    .First(f => f.Type == (int)DAFolderType.LocalFileRoot);
        }

        internal static string GetNextLevels(string folderID, int type, int levels) { return Level(FolderOf(folderID, type), levels).ToJsonString(); }
        internal static string GetNextLevel(string folderID, int type) { return GetNextLevels(folderID, type, 1); }
        /// <summary>
        /// treeName plays no part; both template forms answer as GetNextLevels does.
        /// </summary>
        internal static string GetNextTemplateLevels(string folderID, int type, int levels, string treeName) { return GetNextLevels(folderID, type, levels); }
        internal static string GetNextTemplateLevel(string folderID, int type, string treeName) { return GetNextLevels(folderID, type, 1); }
        internal static string GetTree(int levels) { return Level(RootFolder(), levels).ToJsonString(); }
        /// <summary>
        /// With int.MaxValue the recursion ends only at folders without sub-folders, so the whole
        /// tree below the root is read.
        /// </summary>
        internal static string GetFullTree() { return GetTree(int.MaxValue); }

        // The tree under the root's folder named treeName (e.g. the templates folder).
        internal static string GetTemplateTree(int levels, string treeName)
        {
            Folder root = RootFolder();
            // The name must match exactly, case included; First throws when the root has no such
            // folder.
            Folder tree = Database.PopulateChildFolders(root.ID, DAFolderType.LocalFileRoot).First(f => f.Name == treeName);
            return Level(tree, levels).ToJsonString();
        }

        #endregion

        #region Documents

        private static ModelDocument DocOf(string docID, int type)
        {
            ModelDocument doc = Database.PopulateModelDoc(docID, T(type));
            // A missing record throws, so callers never handle a null document.
            if (doc == null) throw new Exception("Could not find document " + docID + ".");
            return doc;
        }

        internal static string GetDocumentPath(string docID, int type)
        {
            ModelDocument doc = DocOf(docID, type);
            // The record keeps the folder path and the file name apart; the file is at their join.
            return Path.Combine(doc.Path, doc.Name);
        }

        // The document at this path, fetched from the drafting service first when it is content not yet on disk.
        internal static string GetDocument(string path, int type)
        {
            string folderPath = Path.GetDirectoryName(path);
            ModelDocument doc = Database.PopulateModelDoc(folderPath, Path.GetFileName(path), T(type));
            if (doc == null) throw new Exception("Could not find document " + path + ".");
            // A user document missing on disk is still returned from its record, without a file.
            if (!File.Exists(path) && !IsUser(type)) Gateway.PutDocumentToFileSystem(doc, folderPath);
            return doc.ToJsonString();
        }

        internal static string GetDocumentProperties(string docID, int type)
        {
            ModelDocument doc = DocOf(docID, type);
            // Size 0 and a null Modified mark a record whose file is missing; Updated is the
            // record's own time.
            var file = new FileInfo(Path.Combine(doc.Path, doc.Name));
            return Json.Serialize(new Dictionary<string, object>
            {
                { "ID", doc.ID }, { "Name", doc.Name }, { "Path", doc.Path }, { "Updated", doc.UpdateDateTime.ToString("s") },
                { "Size", file.Exists ? file.Length : 0 }, { "Modified", file.Exists ? file.LastWriteTime.ToString("s") : null }
            });
        }

        // Copies originationPath\name into the folder and records it; an existing document of that name is replaced
        // only when asked, else kept. Returns the document's id.
        internal static string ImportDocument(string name, string originationPath, string targetFolderID, int type, bool overwriteExisting)
        {
            Folder folder = FolderOf(targetFolderID, type);
            string target = Path.Combine(folder.Path, name);
            ModelDocument existing = Database.PopulateModelDoc(folder.Path, name, T(type));
            // Without overwrite an existing record wins: its id comes back and no file is copied.
            if (existing != null && !overwriteExisting) return existing.ID;
            Directory.CreateDirectory(folder.Path);
            string source = Path.Combine(originationPath, name);
            // The copy is skipped when source and target resolve to one file, as when
            // SyncDBAndFileSystem records a file already in its folder; the comparison is ordinal,
            // so paths differing only in case count as different. Without overwrite, an unrecorded
            // file of that name already on disk makes File.Copy throw IOException.
            if (!string.Equals(Path.GetFullPath(source), Path.GetFullPath(target))) File.Copy(source, target, overwriteExisting);
            // An existing record is reused, keeping its id; only its folder, time and type are
            // changed.
            ModelDocument doc = existing ?? new ModelDocument { ID = Guid.NewGuid().ToString(), Name = name };
            doc.FolderID = folder.ID;
            doc.UpdateDateTime = DateTime.Now;
            // A document put in a user root (1) is recorded as type 2.
            doc.Type = ChildType(folder.Type);
            if (existing == null) Database.InsertModelDoc(doc); else Database.UpdateModelDoc(doc);
            return doc.ID;
        }

        internal static string ImportDocuments(ArrayList names, string originationPath, string targetFolderID, int type, bool overwriteExisting)
        {
            // Ids come back in the order of the names; an import that throws stops the rest, while
            // those already done stay.
            return Json.Serialize(names.Cast<string>().Select(n => ImportDocument(n, originationPath, targetFolderID, type, overwriteExisting)).ToArray());
        }

        internal static string CopyDocument(string docID, int type, string targetFolderID, int targetType, bool overwriteExisting)
        {
            ModelDocument doc = DocOf(docID, type);
            // Service content not yet on disk is first fetched into its own folder, so there is a
            // file to copy from.
            if (!File.Exists(Path.Combine(doc.Path, doc.Name)) && !IsUser(type)) Gateway.PutDocumentToFileSystem(doc, doc.Path);
            // Copying into the document's own folder finds the document itself, so the same id
            // comes back, with the record re-saved when overwriting.
            return ImportDocument(doc.Name, doc.Path, targetFolderID, targetType, overwriteExisting);
        }

        internal static string CopyDocuments(ArrayList docIDs, int type, string targetFolderID, int targetType, bool overwriteExisting)
        {
            return Json.Serialize(docIDs.Cast<string>().Select(d => CopyDocument(d, type, targetFolderID, targetType, overwriteExisting)).ToArray());
        }

        internal static string MoveDocument(string docID, int type, string targetFolderID, int targetType, bool overwriteExisting)
        {
            // A move that copies nothing (a document of that name kept, or the document's own folder) leaves the source.
            bool kept = !overwriteExisting && Database.PopulateModelDoc(FolderOf(targetFolderID, targetType).Path, DocOf(docID, type).Name, T(targetType)) != null;
            string copy = CopyDocument(docID, type, targetFolderID, targetType, overwriteExisting);
            // An overwrite of another document returns that document's id, which differs from
            // docID, so the source is then deleted.
            if (!kept && copy != docID) DeleteDocument(docID, type);
            return copy;
        }

        internal static string MoveDocuments(ArrayList docIDs, int type, string targetFolderID, int targetType, bool overwriteExisting)
        {
            return Json.Serialize(docIDs.Cast<string>().Select(d => MoveDocument(d, type, targetFolderID, targetType, overwriteExisting)).ToArray());
        }

        internal static string RenameDocument(string docID, int type, string newName)
        {
            ModelDocument doc = DocOf(docID, type);
            // The file moves first; File.Move throws when newName is already taken, leaving the
            // record unchanged.
            File.Move(Path.Combine(doc.Path, doc.Name), Path.Combine(doc.Path, newName));
            doc.Name = newName;
            doc.UpdateDateTime = DateTime.Now;
            Database.UpdateModelDoc(doc);
            return doc.ToJsonString();
        }

        internal static void DeleteDocument(string docID, int type)
        {
            ModelDocument doc = DocOf(docID, type);
            string file = Path.Combine(doc.Path, doc.Name);
            // The record is deleted even when its file is already gone.
            if (File.Exists(file)) File.Delete(file);
            Database.DeleteModelDoc(doc);
        }

        internal static void DeleteDocuments(ArrayList docIDs, int type)
        {
            // Stops at the first document that can't be found or deleted; those before it stay
            // deleted.
            foreach (string docID in docIDs) DeleteDocument(docID, type);
        }

        // The user's folders against the disk: files found on disk are recorded, records of files gone are dropped.
        internal static void SyncDBAndFileSystem()
        {
            using (DataTable rows = Database.GetUserFolders())
                foreach (DataRow row in rows.Rows)
                {
                    // Each row's own FolderType column gives the type to read it with.
                    Folder folder = Database.PopulateFolder(row, (DAFolderType)Convert.ToInt32(row["FolderType"]));
                    // Folders missing on disk are skipped, and their records kept.
                    if (!Directory.Exists(folder.Path)) continue;
                    List<ModelDocument> docs = DocsOf(folder);
                    List<ModelDocument> gone = docs.Where(d => !File.Exists(Path.Combine(folder.Path, d.Name))).ToList();
                    if (gone.Count > 0) Database.DeleteModelDocs(gone);
                    // Only files directly in the folder are looked at, and names are compared
                    // ordinally, case included.
                    foreach (string file in Directory.GetFiles(folder.Path))
                        if (docs.All(d => d.Name != Path.GetFileName(file)))
                            ImportDocument(Path.GetFileName(file), folder.Path, folder.ID.ToString(), folder.Type, false);
                }
            Database.DeleteOrphanDocs();
        }

        #endregion
    }
}
