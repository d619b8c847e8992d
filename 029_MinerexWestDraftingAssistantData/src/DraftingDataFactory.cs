/*
 * Exposes one shared object to COM and remoting clients as the entry point to the drafting data
 * layer. Most members forward straight to the static DAServiceImplementer or
 * DAServiceRulesImplementer and return their strings or flags unchanged. Create hands out the
 * shared instance only after a license check passes, while CreateDuringInstall hands it out
 * without one. The object also keeps per-feature script callbacks, creates and shows modal
 * dialogs, and schedules its own temp-file cleanup and content updates. That scheduling compares
 * timestamps kept in Config with the current time and starts the work on new threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Minerex.West.Welvolia.Configuration;
using Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.Drafting.ComponentIntegration;
using Minerex.West.DraftingAssistant.Utilities.Interfaces;
using Minerex.West.DataAccess;
using Minerex.West.DraftingAssistant.DataAccess.DADataObjects;
using System.IO;
using Minerex.West.Drafting.ServiceIntegration;
using Minerex.West.DraftingAssistant.DataAccess.UI;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Minerex.West.Welvolia;
using System.Security.Principal;

namespace Minerex.West.DraftingAssistant.DataAccess
{
    /// <summary>
    /// ComVisible lets COM clients reach the public members, and deriving from MarshalByRefObject
    /// means remoting callers get a proxy to this instance rather than a copy.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public class DraftingDataFactory : MarshalByRefObject
    {
        /// <summary>
        /// Hours between temp cleanups: 168 hours is seven days, added to the current time when
        /// CleanTemp schedules the next run.
        /// </summary>
        private const int CleanupPeriod = 168;

        /// <summary>
        /// A null lease means the remoting infrastructure never expires the proxy, so the shared
        /// instance stays reachable for as long as the process runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        /// <summary>
        /// Keyed by feature name; each feature holds one callback, and setting it again replaces
        /// the earlier one. Because clients share one instance, the callbacks are shared too.
        /// </summary>
        private IDictionary<string, JavascriptCallable> featureCallbacks = new Dictionary<string, JavascriptCallable>();

        //For COM Components exposure
        private static DraftingDataFactory _daFactory;
        /// <summary>
        /// Created on first use by GetCNBWrapper and then handed to every caller.
        /// </summary>
        private static CNBWrapper _wrapper;

        #region DataFactory Class Help

        /// <summary>
        /// The instance is created before the license check, so it exists even when this returns
        /// null. A failed check, or any exception thrown by it, makes the result null.
        /// </summary>
        [WWSIService("DraftingDataFactory")]
        public static DraftingDataFactory Create()
        {
            if (_daFactory == null)
            {
                _daFactory = new DraftingDataFactory();
            }
                

            try
            {
                if (DABusinessObjects.Licensing.Instance.LicenseCheck() == true)
                    return _daFactory;
            }
            catch { }

            return null;            
        }

        /// <summary>
        /// Returns the same shared instance as Create but skips the license check, so it never
        /// returns null.
        /// </summary>
        public static DraftingDataFactory CreateDuringInstall()
        {
            return _daFactory ?? (_daFactory = new DraftingDataFactory());
        }       

        /// <summary>
        /// Private so that instances can only be obtained through Create or CreateDuringInstall.
        /// </summary>
        private DraftingDataFactory()
        {
           
        }

        /// <summary>
        /// The raw callback object is wrapped in a JavascriptCallable so PostMessageToContainer can
        /// invoke it later with a variable argument list.
        /// </summary>
        public void SetFeatureCallback(string feature, object callback)
        {
            featureCallbacks[feature] = new JavascriptCallable(callback);
        }

        /// <summary>
        /// A feature with no registered callback is silently ignored.
        /// </summary>
        public void PostMessageToContainer(string feature, string messageType, params object[] args)
        {
            JavascriptCallable callable;

            if (featureCallbacks.TryGetValue(feature, out callable))
            {
                // The message type always goes first. For example, ("x", "progress", 5, 10)
                // invokes the callback with ["progress", 5, 10], and a null args array invokes it
                // with just ["progress"].
                List<object> callbackArgs = new List<object>();
                callbackArgs.Add(messageType);
                if (args != null)
                {
                    callbackArgs.AddRange(args);
                }
                callable.CallMultiParam(callbackArgs.ToArray());
            }
        }

        public string GetUIAppInfo()
        {
            return DAServiceImplementer.GetUIAppInfo();
        }

        public ArrayList GetNonInstalledApps(ArrayList apps)
        { 
            return DAServiceImplementer.GetNonInstalledApps(apps);
        }

        public string GetPanelContent(string fileName)
        {
            return DAServiceImplementer.GetPanelContent(fileName);
        }

        /// <summary>
        /// Each entry is prefixed with the local time string and a colon plus two spaces.
        /// </summary>
        public void LogEvent(string message)
        {
            DraftingLog.Instance.LogInformation(DateTime.Now.ToString() + ":  " + message);
        }

        public void InsertRuleset(string pathToZipFile)
        {
            DAServiceRulesImplementer.InsertRuleset(pathToZipFile);
        }

        public void DeleteAllRules()
        {
            DAServiceRulesImplementer.DeleteAllRules();
        }

        
        /// <summary>
        /// Each read returns a new empty ArrayList, which callers can fill and pass to the members
        /// that take one, such as ImportDocuments or DeleteDocuments.
        /// </summary>
        public ArrayList ArrayList
        {
            get { return new ArrayList(); }
            
        }
        
        #endregion


        /// <summary>
        /// The file-system, database and token members below hand their arguments straight to
        /// DAServiceImplementer and return its result as it is.
        /// </summary>
        public void CreateDirectory(string path)
        {
            DAServiceImplementer.CreateDirectory(path);
        }

        public bool DeleteFileFromDirectory(string path)
        {
            return DAServiceImplementer.DeleteFileFromDirectory(path);
        }

        /// <summary>
        /// Appends a backslash when one is missing, so "C:\Temp" becomes "C:\Temp\". Callers can
        /// then concatenate a file name directly.
        /// </summary>
        public string GetTempFolderPath()
        {
            string temp = DAServiceImplementer.GetTempFolderPath();

            if (!temp.EndsWith(@"\"))
            {
                temp += @"\";
            }

            return temp;
        }

        public string GetUserFolderRoot()
        {
            return DAServiceImplementer.GetUserFolderRoot();
        }

        public void UpdateRootFolderPath()
        {
            DAServiceImplementer.UpdateRootFolderPath();
        }

        public bool CreateDatabase()
        {
            return DAServiceImplementer.CreateDatabase();
        }

        /// <summary>
        /// Uses the same CreateDatabase call as CreateDatabase and CreateLocalDatabase, choosing
        /// the overload by arguments: none, an explicit connection and type, or a path.
        /// </summary>
        public bool CreateDatabaseSpecified(string connectionString, Minerex.West.DataAccess.WestDatabaseType dbType)
        {
            return DAServiceImplementer.CreateDatabase(connectionString, dbType);
        }
        
        public bool CreateLocalDatabase(string docAccessPath)
        {
            return DAServiceImplementer.CreateDatabase(docAccessPath);
        }

        /// <summary>
        /// Builds a fresh Licensing from the given config with its error box turned off and runs
        /// activation. It returns the marker "INVALID_KEY" when validation fails, and the validated
        /// product names otherwise.
        /// </summary>
        public static string GetLicensedProducts(IConfig config)
        {
            Licensing licensing = new Licensing(config);
            licensing.ShowErrorBox = false;
            licensing.LicenseActivation();
            
            if (!licensing.Validated)
            {
                return "INVALID_KEY";
            }

            return licensing.ValidatedProductNames;
        }

        public bool DeleteLocalStore()
        {
            return DAServiceImplementer.DeleteLocalStore();
        }

        public bool DeleteLocalStoreSpecified(string connectionString, Minerex.West.DataAccess.WestDatabaseType dbType)
        {
            return DAServiceImplementer.DeleteLocalStore(connectionString, dbType);
        }

        public bool BackUpDatabase()
        {
            return DAServiceImplementer.BackUpDatabase();    
        }

        public bool RestoreDatabase(string backupName)
        {
            return DAServiceImplementer.RestoreDatabase(backupName);
        }

        public bool CompactDatabase()
        {
            return DAServiceImplementer.CompactDatabase();
        }

        public bool ShrinkDatabase() 
        {
            return DAServiceImplementer.ShrinkDatabase();
        }

        public string GetDBBackupList()
        {
            return DAServiceImplementer.GetDBBackupList();
        }

        public bool ResetContentDate()
        {
            return DAServiceImplementer.ResetContentDate();
        }

        internal static string GetLocalRootPath() 
        {
            return DAServiceImplementer.GetLocalRootPath();
        }

        public void InitializeUser()
        {
            DAServiceImplementer.InitializeUser();
        }
        
        /// <summary>
        /// Read on each access from DAServiceImplementer; nothing is cached on this object.
        /// </summary>
        public Session CurrentSession
        {
            get { return DAServiceImplementer.CurrentSession; }
        }

        
        public string CreateSamlToken()
        {
            return DAServiceImplementer.CreateSamlToken();
        }
            

        public void DeleteSamlToken()
        {
            DAServiceImplementer.DeleteSamlToken();
        }

        public string GetTransferToken()
        {
            return DAServiceImplementer.GetTransferToken();
        }

        public string GetProductTransferToken(string productId) 
        {
            return DAServiceImplementer.GetProductTransferToken(productId);
        }

        
        public string CreateOnePassSamlToken()
        {
            return DAServiceImplementer.CreateOnePassSamlToken();
        }
            

        public void DeleteOnePassSamlToken()
        {
            DAServiceImplementer.DeleteOnePassSamlToken();
        }

        public string GetOnePassTransferToken()
        {
            return DAServiceImplementer.GetOnePassTransferToken();
        }

        public string NewGetOnePassTransferToken(string productId)
        {
            return DAServiceImplementer.NewGetOnePassTransferToken(productId);
        }

        public string GetOnePassProducts()
        {
            return DAServiceImplementer.GetOnePassProducts();
        }

        public string GetOnePassProductsFromProfile(string identifier)
        {
            return DAServiceImplementer.GetOnePassProductsFromProfile(identifier);
        }

        public string GetOnePassProfile()
        {
            return DAServiceImplementer.GetOnePassProfile();
        }

        public bool OnePassRegistration()
        {
            return DAServiceImplementer.OnePassRegistration();
        }

        public string LaunchOnePassDialog(string message)
        {
            return DAServiceImplementer.LaunchOnePassDialog(message);
        }

        public void ResetOnePassUser()
        {
            DAServiceImplementer.ResetOnePassUser();
        }

        /// <summary>
        /// Every call starts a new thread and returns at once, passing the callback object to
        /// UpdateWestLawContent as the thread argument. New threads are foreground by default, so
        /// the process stays alive until the update finishes.
        /// </summary>
        public void UpdateWestLawContent(object callback)
        {
            Thread myThread = new Thread(new ParameterizedThreadStart(DAServiceImplementer.UpdateWestLawContent));
            myThread.Start(callback);
        }

        /// <summary>
        /// Only the reader's underlying stream is wrapped and returned. The result is null when the
        /// request yields no reader.
        /// </summary>
        public StreamWrapper MakeRequestStreamWrapperCall(string url, string data, string contentType, int nRequestMethod, string samlToken, string fedIdentify)
        {
            StreamReader sr = ServiceRequest.MakeRequestStreamCall(url, data, contentType, nRequestMethod, samlToken, fedIdentify);
            if (sr != null)
            {
                return new StreamWrapper(sr.BaseStream);
            }
            else
            {
                return null;
            }
        }

        public void ProcessMetadataStream(StreamWrapper sw, LawType lawType)
        {
            // The wrapper is turned into a memory stream before the implementer reads it.
            System.IO.Stream inStream = sw.GetMemoryStream();
            DAServiceImplementer.ProcessMetadataStream(inStream, lawType);
        }

        public void ShowOnePassDialog()
        {
            DAServiceImplementer.ShowOnePassDialog();
        }

        /// <summary>
        /// Court and ruleset lookups go to DAServiceRulesImplementer; GetRuleset calls that class's
        /// GetRuleSet.
        /// </summary>
        public string GetCourt(string courtID) 
        {
            return DAServiceRulesImplementer.GetCourt(courtID);
        }

        public string GetTopCourts(int numCourts)
        {
            return DAServiceRulesImplementer.GetTopCourts(numCourts);
        }

        public string GetCourtsByState(string stateAbbreviation)
        {
            return DAServiceRulesImplementer.GetCourtsByState(stateAbbreviation);
        }

        public string GetRuleset(string rulesetID)
        {
            return DAServiceRulesImplementer.GetRuleSet(rulesetID);
        }

        /// <summary>
        /// The document members pass the integer type argument through untouched, and the batch
        /// forms take ArrayLists of names or IDs.
        /// </summary>
        public string GetDocument(string path, int type) 
        {
            return DAServiceImplementer.GetDocument(path, type);
        }

        public string ImportDocument(string name, string originationPath, string targetFolderID, int type, bool overwriteExisting)
        {
            return DAServiceImplementer.ImportDocument(name, originationPath, targetFolderID, type, overwriteExisting);
        }

        public string ImportDocuments(ArrayList names, string originationPath, string targetFolderID, int type, bool overwriteExisting)
        {
            return  DAServiceImplementer.ImportDocuments(names, originationPath, targetFolderID, type, overwriteExisting);
        }

        public string CopyDocument(string docID, int type, string targetFolderID, int targetType, bool overwriteExisting)
        {
            return DAServiceImplementer.CopyDocument(docID, type, targetFolderID, targetType, overwriteExisting);
        }

        public string CopyDocuments(ArrayList docIDs, int type, string targetFolderID, int targetType, bool overwriteExisting)
        {
            return  DAServiceImplementer.CopyDocuments(docIDs, type, targetFolderID, targetType, overwriteExisting);
        }

        public string MoveDocument(string docID, int type, string targetFolderID, int targetType, bool overwriteExisting)
        {
            return  DAServiceImplementer.MoveDocument(docID, type, targetFolderID, targetType, overwriteExisting);
        }

        public string MoveDocuments(ArrayList docIDs, int type, string targetFolderID, int targetType, bool overwriteExisting)
        {
            return  DAServiceImplementer.MoveDocuments(docIDs, type, targetFolderID, targetType, overwriteExisting);
        }

        public string RenameDocument(string docID, int type, string newName)
        {
            return DAServiceImplementer.RenameDocument(docID, type, newName);
        }

        public void DeleteDocument(string docID, int type)
        {
            DAServiceImplementer.DeleteDocument(docID, type);
        }

        public void DeleteDocuments(ArrayList docIDs, int type)
        {
            DAServiceImplementer.DeleteDocuments(docIDs, type);
        }

        public string GetDocumentProperties(string docID, int type) 
        {
            return DAServiceImplementer.GetDocumentProperties(docID, type);
        }

       
        
        
        //Folder
        public string GetDocumentPath(string docID, int type)
        {
            return DAServiceImplementer.GetDocumentPath(docID, type);
        }

        public string GetDocAccessPath()
        {
            return DAServiceImplementer.GetDocAccessPath();
        }

        public string GetFolder(string folderPath, int type)
        {
            return DAServiceImplementer.GetFolder(folderPath, type);
        }

        public string GetFolderPath(string folderID, int type)
        {
            return DAServiceImplementer.GetFolderPath(folderID, type);
        }
                
        public string CreateFolder(string name, string parentFolderID, int type, bool returnFolderID, bool ignoreExisiting)
        {
            return DAServiceImplementer.CreateFolder(name, parentFolderID, type, returnFolderID, ignoreExisiting);
        }


        public string RenameFolder(string folderID, int type, string newName)
        {
            return DAServiceImplementer.RenameFolder(folderID, type, newName);
        }


        public string MoveFolder(string folderID, int type, string targetParentFolderID, int targetType, bool overwriteExisting)
        {
            return  DAServiceImplementer.MoveFolder(folderID, type, targetParentFolderID, targetType, overwriteExisting);
        }

        public string MoveFolderWithDuplicates(string jsonDupFolder, string targetParentFolderID, int targetType)
        {
            return  DAServiceImplementer.MoveFolderWithDuplicates(jsonDupFolder, targetParentFolderID, targetType);
        }

        public string CopyFolder(string folderID, int type, string targetParentFolderID, int targetType, bool overwriteExisting)
        {
            return  DAServiceImplementer.CopyFolder(folderID, type, targetParentFolderID, targetType, overwriteExisting);
        }

        public string CopyFolderWithDuplicates(string jsonDupFolder, string targetParentFolderID, int targetType)
        {
            return DAServiceImplementer.CopyFolderWithDuplicates(jsonDupFolder,targetParentFolderID,targetType);
        }

        public void DeleteFolder(string folderID, int type)
        {
            DAServiceImplementer.DeleteFolder(folderID, type);
        }


        public string GetFolderProperties(string folderID, int type)
        {
            return DAServiceImplementer.GetFolderProperties(folderID, type);
        }

        public string GetFullTree()
        {
            return DAServiceImplementer.GetFullTree();
        }
        public string GetFullTemplateTree(string treeName)
        {
            // int.MaxValue as the level count lets GetTemplateTree descend without a practical
            // depth limit.
            return DAServiceImplementer.GetTemplateTree(int.MaxValue, treeName);
        }

        public string GetTree(int levels)
        {
            return DAServiceImplementer.GetTree(levels);
        }

        public string GetTemplateTree(int levels, string treeName)
        {
            return DAServiceImplementer.GetTemplateTree(levels, treeName);
        }

        public string GetNextTreeLevel(string folderID, int type) 
        {
            return DAServiceImplementer.GetNextLevel(folderID, type);
        }

        public string GetNexTemplatetTreeLevel(string folderID, int type,string treeName)
        {
            return DAServiceImplementer.GetNextTemplateLevel(folderID, type,treeName);
        }

        public string GetNextTreeLevels(string folderID, int type, int levels)
        {
            return DAServiceImplementer.GetNextLevels(folderID, type, levels);
        }

        public string GetNextTemplateTreeLevels(string folderID, int type, int levels,string treeName)
        {
            return DAServiceImplementer.GetNextTemplateLevels(folderID, type, levels,treeName);
        }

        public void SearchContent()
        {
            DAServiceImplementer.OpenSearchWindow();
        }

        public void AddToRightClickInExplorer(string menuName, string command)
        {
            DAServiceImplementer.AddToRightClickInExplorer(menuName, command);
        }

        /// <summary>
        /// Uses File.Delete, which does not throw when the file is already gone.
        /// </summary>
        public void DeleteFile(string rtfPath)
        {
            File.Delete(rtfPath);
        }

        public void CopyFile(string sourcePath, string targetPath)
        {
            // The true argument overwrites an existing target file.
            File.Copy(sourcePath, targetPath, true);
        }

        public string SaveBase64DecodedToTempFile(string base64Doc, string fileExtension)
        {
            // The file is written to the configured temp path under a new GUID name, so repeated
            // calls never collide.
            return CommonUtils.SaveBase64DecodedToFile(base64Doc, DraftingConfig.Instance.TempFilePath, GetNewGuid(), fileExtension);
        }

        public string SaveBase64DecodedToTempFileLocation(string base64Doc, string fileName, string fileExtension)
        {
            string fileNameToSave = fileName;

            // A null or empty name falls back to a new GUID, as in SaveBase64DecodedToTempFile.
            if (string.IsNullOrEmpty(fileName)){
                fileNameToSave = GetNewGuid();
            }

            return CommonUtils.SaveBase64DecodedToFile(base64Doc, DraftingConfig.Instance.TempFilePath, fileNameToSave, fileExtension);
        }

        public string SaveByteArrayToTempFile(Byte[] doc, string fileExtension)
        {
            return CommonUtils.SaveByteArrayToFile(doc, DraftingConfig.Instance.TempFilePath, GetNewGuid(), fileExtension);
        }

        public string GetNewGuid()
        {
            // Default GUID text: 36 characters, lowercase hexadecimal with hyphens.
            return Guid.NewGuid().ToString();
        }

        public void SyncDatabaseAndFileSystem()
        {
            DAServiceImplementer.SyncDBAndFileSystem();
        }

        public CNBWrapper GetCNBWrapper()
        {
            // Created on first use and kept in a static field, so every instance and caller gets
            // the same wrapper.
            return _wrapper ?? (_wrapper = new CNBWrapper());
        }

        public void LogDAError(string strLogInfo)
        {
            Licensing.LogError(strLogInfo);
        }

    #region DataFactory Class Dialoguebox

        public ImportOptions CreateImportOptions()
        {
            return ImportOptions.Create();
        }

        public Preferences CreatePreferences()
        {
            return Preferences.Create();
        }

        public SaveToDA CreateSaveToDA(string functionType)
        {
            return SaveToDA.Create(functionType);
        }

        public ImportUtility CreateImportUtility(string functionType)
        {
            // A new ServiceLocator is built for each utility.
            return new ImportUtility(ServiceLocator.Create(), functionType);
        }

        public Config AccessConfig()
        {
            return new Config();
        }

        public Properties CreateProperties()
        {
            return Properties.Create();
        }

        public DialogResult CreateFileReplaceDlg(string sourceID, string targetID)
        {
            // Resolves the source document path with the literal type 2. The target ID goes to the
            // dialog unchanged, and the modal result is returned.
            string sourcePath = GetDocumentPath(sourceID, 2);
            FileReplace frp = new FileReplace(sourcePath, targetID);
            DialogResult res = frp.ShowDialog();
            return res;
        }

        public DialogResult CreateFolderReplaceDlg(string sourceID)
        {
            // Resolves the folder path with the literal type 2 before showing the modal replace
            // dialog.
            string sourcePath = GetFolderPath(sourceID, 2);
            FolderReplace frp = new FolderReplace(sourcePath);
            DialogResult res = frp.ShowDialog();
            return res;
        }
    #endregion         

        /// <summary>
        /// Config.CleanTemp holds the earliest time of the next cleanup. For example, if the stored
        /// value is Monday 09:00 and this is called Monday 10:00, the cleanup starts and the stored
        /// value becomes the next Monday 10:00. The new time is written right after the thread
        /// starts, without waiting for it to finish. If the stored text can't be converted, or
        /// Config throws, the exception is swallowed and the stored value is left as it is.
        /// </summary>
        public void CleanTemp()
        {
            try
            {
                Config cfg = new Config();
                DateTime cleanTime = Convert.ToDateTime(cfg.CleanTemp);

                if (DateTime.Now > cleanTime)
                {
                    Thread myThread = new Thread(new ThreadStart(TempCleanUpProcess));
                    myThread.Start();
                    cfg.CleanTemp = DateTime.Now.AddHours(CleanupPeriod).ToString();
                }
            }
            catch
            {
            }
        }

        public void TempCleanUpProcess()
        {
            // The two temp roots are cleaned one after the other on the calling thread: the
            // configured temp path first, then the "temp" folder under the DocAccess path.
            string path = DraftingConfig.Instance.TempFilePath;
            PerformTempCleanUp(path);
            Config cfg = new Config();
            path = Path.Combine(cfg.DocAccess, "temp");
            PerformTempCleanUp(path);
            
        }
        /// <summary>
        /// Accepts either a file or a directory. A file is deleted when its last access time is
        /// more than 24 hours old; for example, one accessed 30 hours ago goes and one accessed 10
        /// hours ago stays. For a directory, stale files are deleted, then each subdirectory is
        /// cleaned recursively and an attempt is made to remove it. The directory passed in is
        /// itself never removed.
        /// </summary>
        public void PerformTempCleanUp(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    DateTime flup = File.GetLastAccessTime(path);
                    if (flup.AddHours(24) < DateTime.Now)
                    {
                        File.Delete(path);
                    }
                }
                else if (Directory.Exists(path))
                {
                    string[] files = Directory.GetFiles(path);
                    foreach (string file in files)
                    {
                        if (File.GetLastAccessTime(file).AddHours(24) < DateTime.Now)
                        {
                            File.Delete(file);
                        }
                    }
                    string[] items = Directory.GetDirectories(path);
                    foreach (string item in items)
                    {
                        PerformTempCleanUp(item);
                        try
                        {
                            // Directory.Delete without the recursive flag fails on a folder that
                            // still holds recent files. The empty catch keeps such folders and
                            // moves on to the next one.
                            Directory.Delete(item);
                        }
                        catch
                        {
                        }
                    }

                }
            }
            catch
            {
            }
        }

        

        public NativeAppChoice CheckSupportedDocTypes(string hostName, string filename)
        {
            Config config = new Config();
            string supportedfileTypes = "";
            // "WordPerfect" is tested before "Word" because a WordPerfect host name also contains
            // "Word". Any other host leaves the list empty.
            if (hostName.Contains("WordPerfect")){
                supportedfileTypes = config.SupportedDocTypesWP;
            }
            else if (hostName.Contains("Word")){
                supportedfileTypes = config.SupportedDocTypesWord;
            }
            FileInfo fi = new FileInfo(filename);
            // The list is pipe-separated and compared case-insensitively with FileInfo.Extension,
            // which includes the dot. For example, ".doc|.docx" matches "a.DOCX" and the method
            // returns NO. With an empty list, Split yields one empty entry, so only a file with no
            // extension matches.
            string[] stringArray = supportedfileTypes.Split('|');
            bool skip = stringArray.Any(doctype => fi.Extension.ToLower() == doctype.ToLower());

            if (!(skip))
            {
                string choice = config.NativeAppChoiceText;
                // The stored choice is numeric text cast to the enum; text that isn't numeric
                // makes Convert.ToInt32 throw, and nothing here catches it.
                NativeAppChoice nac = (NativeAppChoice)Convert.ToInt32(choice);
                // CANCEL in the stored choice means nothing has been saved yet, so the user is
                // asked through the NativeApp dialog. Their answer is saved only when they tick
                // the don't-ask option, and the dialog's choice is returned either way.
                if (nac.Equals(NativeAppChoice.CANCEL))
                {
                    NativeApp dlgNativeApp = new NativeApp();
                    dlgNativeApp.ShowDialog();
                    if (dlgNativeApp._dontAskFlag)
                    {
                        config.NativeAppChoiceText = ((int)dlgNativeApp._nativeAppChoice).ToString();
                    }
                    return dlgNativeApp._nativeAppChoice;
                }
                else
                {
                    return nac;
                }
            }
            else
            {
                return NativeAppChoice.NO;
            }            
        }

        public bool isLocalPath(string path)
        {
            try
            {
                // Returns Uri.IsUnc: true for a path such as "\\server\share\a.doc" and false for
                // a drive path such as "C:\a.doc". Input that Uri can't parse, such as a relative
                // path, also returns false.
                bool isNetwork = new Uri(path).IsUnc;
                return isNetwork;
            }
            catch (Exception)
            {
                
            }
            
            return false;
        }

        public void LaunchContentUpdater()
        {
            Config config = new Config();
            string dahostpath = config.BinPath;
            if (Directory.Exists(dahostpath))
            {
                // The bin path is joined by plain concatenation, so it must end with a separator.
                // The updater starts with the argument "user", the call does not wait for it, and
                // nothing happens when the directory is missing.
                string updaterPath = dahostpath + @"Minerex.West.DraftingUpdater.exe";
                Process.Start(updaterPath, "user");
            }
        }

        public void UpdateContent(object callbackObj)
        {
            PerformContentUpdate(callbackObj);            
        }

        public void PerformContentUpdate(object callbackObj)
        {
            // CUFrequency "1" means daily and "2" means weekly, and any other value does nothing.
            // For example, with "2", a last check on the 1st at 08:00 and now the 8th at 09:00,
            // the 8th at 08:00 is earlier than now, so an update starts. CULastChecked is not
            // written here. The update runs through the static _daFactory on a new thread, and
            // conversion errors from Config propagate to the caller.
            Config cfg = new Config();
            DateTime lastChecked = Convert.ToDateTime(cfg.CULastChecked);
            String frequency = cfg.CUFrequency;
            DateTime today = DateTime.Now;
            if (frequency.Equals("1"))
            {
                DateTime dt = lastChecked.AddDays(1);
                if (dt.CompareTo(today) < 0)
                {
                    _daFactory.UpdateWestLawContent(callbackObj);
                }
            }
            if (frequency.Equals("2"))
            {
                DateTime dt = lastChecked.AddDays(7);
                if (dt.CompareTo(today) < 0)
                {
                    _daFactory.UpdateWestLawContent(callbackObj);
                }
            }
        }

        public void SaveOnePass(string username, string password)
        {
            // Both values must be non-empty; otherwise an exception is thrown and neither value is
            // stored.
            if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password))
            {
                throw new Exception("Input validation failed.");
            }
            Config cfg = new Config();
            cfg.OnePassUserName = username;
            cfg.OnePassPassword = password;
        }

        public void CleanWPHTML(string filePath)
        {
            CommonUtils.CleanWPHTML(filePath);
        }

        //This is for saving NewImage over the top of OldImage
        public void SaveImageAs(string sourcePath, string targetPath, string newFileName)
        {
            // The copy overwrites any file with the new name. Its attributes are then reset to
            // Normal, which clears flags such as read-only carried over from the source that would
            // make a later overwrite or delete fail.
            System.IO.File.Copy(sourcePath, Path.Combine(targetPath, newFileName), true);
            System.IO.File.SetAttributes(Path.Combine(targetPath, newFileName), FileAttributes.Normal);
        }

        public void DeleteImage(string fileName)
        {
            File.Delete(fileName);
        }

        #region COM Exposure

        /// <summary>
        /// The static members in this region forward straight to Licensing or DAServiceImplementer,
        /// so COM callers can use them without obtaining the licensed instance.
        /// </summary>
        public static string GetClientMacAddress()
        {
            return Licensing.MacAddresses;
        }

        public static string StaticDecrypt(string valueToDecrypt)
        {
            return DAServiceImplementer.Decrypt(valueToDecrypt);
        }

        public static void SetConnectionString(string dbUserName, string dbPassword, string serverName, string dbInstanceName)
        {
            DAServiceImplementer.SetConnectionString(dbUserName, dbPassword, serverName, dbInstanceName);
        }

        public static string Encrypt(string valueToEncrypt)
        {
            return DAServiceImplementer.Encrypt(valueToEncrypt);
        }

        public static void SetOnePassUsernameInCurrentUserRegistry(string username)
        {
            DAServiceImplementer.SetOnePassUsernameInCurrentUserRegistry(username);
        }

        public static void SetOnePassPasswordInCurrentUserRegistry(string password)
        {
            DAServiceImplementer.SetOnePassPasswordInCurrentUserRegistry(password);
        }
        #endregion


        public DialogResult ShowRoutingPageAtPathIfRequested(string path)
        {
            // The dialog appears only when Alt or Control is held at the moment of the call.
            // Otherwise DialogResult.None is returned, so callers can tell that no page was shown.
            if ((Control.ModifierKeys & (Keys.Alt | Keys.Control)) != 0)
            {
                RoutingPage dRoutingPage = new RoutingPage(path);
                DialogResult result = dRoutingPage.ShowDialog();
                dRoutingPage.Close(); //need to Close when completed otherwise it cases issue with drafting.exe to close
                return result;
            }
            else
            {
                return DialogResult.None;
            }
        }

        /// <summary>
        /// Forwarded to DAServiceImplementer; nothing is checked or cached here.
        /// </summary>
        public bool IsWin64()
        {
            return DAServiceImplementer.IsWin64();
        }
    }
    
}
