using System;
using System.Runtime.InteropServices;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
    [Serializable, ComVisible(true)]
    public class Config : MarshalByRefObject, IConfig 
    {
        #region Common & Private Items

        #region Stores

        /// <summary>
        /// Static, so each new Config replaces the stores used by every other Config instance.
        /// </summary>
        private static IPreferenceStore _daXmlStore;
        private static IPreferenceStore _wsfXmlStore;

        #endregion Stores

        #region Enums

        private enum PathType
        {
            BT,
            BT_IndexAdmin,
            BT_Server,
            BT_WordIntegeration,
            CFT,
            Common,
            DA,
            WSF_Container,
            WSF_WELVOLIA,
            WSF_WELVOLIA_Common
        };
        #endregion Enums

        #region Private Members

        private readonly IConfigHelper _configHelper;

        private string _opUserName;

        #endregion Private Members

        public Config() : this(PreferencesXmlStore.GetXmlStore("DraftingAssistant"), PreferencesXmlStore.GetXmlStore("WSF"), new ConfigHelper())
        {
        }

        /// <summary>
        /// Creates the configuration over the given preference stores.
        /// </summary>
        public Config(IPreferenceStore daStore, IPreferenceStore wsfStore, IConfigHelper configHelper)
        {
            _daXmlStore = daStore;
            _wsfXmlStore = wsfStore;
            _configHelper = configHelper;


            
        }

        #region Supporting Functions

        /// <summary>
        /// sets an option value for a specified registry key and name
        /// </summary>
        /// <param name="Which">Enum</param> of which registry key to use
        /// <param name="name">string</param> name of the value to set
        /// <param name="val">object</param> value to set

        private void SetOption(PathType pathType, PreferenceCategory category, string name, object val)
        {
            SetOption(pathType, category, name,  val, false);
        }

        /// <summary>
        /// sets an option value for a specified registry key and name
        /// </summary>
        /// <param name="Which">Enum</param> of which registry key to use
        /// <param name="name">string</param> name of the value to set
        /// <param name="val">object</param> value to set
        private void SetOption(PathType pathType, PreferenceCategory category, string name, object val, bool encrypted)
        {
            // Writes go to the same store and path that reads of this PathType use, as both go
            // through GetPreferenceKey.
            IPreferenceKey key = GetPreferenceKey(pathType, category);
            if (encrypted)
            {
                key.SetEncryptedValue(name, val);
            }
            else
            {
                key.SetValue(name, val);
            }
        }


        /// <summary>
        /// GetOption returns the value requested from Config
        /// </summary>
        /// <param name="Which">Enum</param> which Config Key to get
        /// <param name="name">string</param> value to get
        /// <param name="bDecrypt">bool</param> whether the value should be decrypted
        private object GetOption(PathType key, string name, bool bDecrypt = true)
        {
            // Defaults to the User category; only a few properties read System settings.
            return GetOption(key, name, PreferenceCategory.User, bDecrypt);
        }



        /// <summary>
        /// GetOption returns the value requested from Config
        /// </summary>
        /// <param name="Which">Enum</param> which Config Key to get
        /// <param name="name">string</param> value to get
        /// <param name="bDecrypt">bool</param> whether the value should be decrypted
        private object GetOption(PathType key, string name, PreferenceCategory category, bool bDecrypt = true)
        {
            IPreferenceKey prefKey = GetPreferenceKey(key, category);
            // Every read goes through GetEncryptedValue; bDecrypt chooses whether the stored value
            // is decrypted, and it defaults to true even for values written in plain form.
            return prefKey.GetEncryptedValue(name, bDecrypt);
        }

        /// <summary>
        /// GetPreferenceKey returns the preference key of the value being asked for
        /// </summary>
        /// <param name="Which">Enum</param> which Config Key to get, this value
        /// directly relates to the subkey
        /// <returns><see cref="IPreferenceKey"/></returns>


        private IPreferenceKey GetPreferenceKey(PathType optKey, PreferenceCategory category)
        {

            IPreferenceStore store = null;
            // CFT and the WSF paths live in the WSF store; all others, DA included, come from the
            // DA store.
            switch (optKey)
            {
                case PathType.CFT:
                case PathType.WSF_Container:
                case PathType.WSF_WELVOLIA:
                case PathType.WSF_WELVOLIA_Common:
                    store = _wsfXmlStore;
                    break;
                default:
                    store = _daXmlStore;
                    break;
            }

            switch (optKey)
            {
                case PathType.BT:
                    return store.OpenProductKey(category, @"Product_Settings/BriefTools");
                case PathType.BT_IndexAdmin:
                    return store.OpenProductKey(category, @"Product_Settings/BriefTools/IndexAdmin");
                case PathType.BT_Server:
                    return store.OpenProductKey(category, @"Product_Settings/BriefTools/Server");
                case PathType.BT_WordIntegeration:
                    return store.OpenProductKey(category, @"Product_Settings/BriefTools/WordIntegration");
                case PathType.CFT:
                    return store.OpenProductKey(category, @"Product_Settings/WELVOLIA/CiteFinderTool");
                case PathType.Common:
                    return store.OpenProductKey(category, @"Product_Settings/Common");
                case PathType.DA:
                    return store.OpenProductKey(category, @"Product_Settings/DraftingAssistant");
                case PathType.WSF_Container:
                    return store.OpenProductKey(category, @"Product_Settings/Container");
                case PathType.WSF_WELVOLIA:
                    return store.OpenProductKey(category, @"Product_Settings/WELVOLIA");
                case PathType.WSF_WELVOLIA_Common:
                    return store.OpenProductKey(category, @"Product_Settings/WELVOLIA/Common");

                default:
                    // Only reached if a PathType value is added without a matching path below.
                    throw new Exception("Invaild PathType provided: " + optKey);


            }
        }

        #endregion Supporting Functions

        #endregion Common & Private Items

        #region Public Properties

        /// <summary>
        ///  Brief Tools Sponsor ID
        /// </summary>		
        public string SponsorID
        {
            get { return (string)GetOption(PathType.BT, "SponsorID"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "SponsorID", value, true); }
        }

        /// <summary>
        ///  West User's unique client ID
        /// </summary>		
        public string ClientID
        {
            get { return (string)GetOption(PathType.BT, "ClientID"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "ClientID", value, true); }
        }

        /// <summary>
        /// Authentication type is a server state variable used by the thomr service
        /// </summary>
        public string AuthType
        {
            get { return (string)GetOption(PathType.BT, "AuthType"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "AuthType", value, false); }
        }

        /// <summary>
        ///  First color coded percent - for indicator for Index Admin
        /// </summary>
        public int Percent1
        {
            // Value is written as an int but read back as a string; a missing value makes
            // Int32.Parse throw.
            get { return Int32.Parse((string)GetOption(PathType.BT_IndexAdmin, "Percent1")); }
            set { SetOption(PathType.BT_IndexAdmin, PreferenceCategory.User, "Percent1", value, false); }
        }

        /// <summary>
        ///  Second color coded percent - for indicator for Index Admin
        /// </summary>
        public int Percent2
        {
            get { return Int32.Parse((string)GetOption(PathType.BT_IndexAdmin, "Percent2")); }
            set { SetOption(PathType.BT_IndexAdmin, PreferenceCategory.User, "Percent2", value, false); }
        }

        /// <summary>
        ///  Estimated time value for the Index Admin
        /// </summary>		
        public decimal EstimatedTime
        {
            get { return Convert.ToDecimal((string)GetOption(PathType.BT_IndexAdmin, "EstimatedTime")); }
            set { SetOption(PathType.BT_IndexAdmin, PreferenceCategory.User, "EstimatedTime", value, false); }
        }

        /// <summary>
        ///  flag which denotes if the user has chosen to identify citations within parentheses.
        /// </summary>		
        public bool IdentifyCitationsWithinParentheses
        {
            get
            {
                try
                {
                    // Convert.ToBoolean takes the object directly, so a missing or unreadable
                    // value falls to false through the catch.
                    return Convert.ToBoolean(GetOption(PathType.BT, "IdentifyCitationsWithinParentheses"));
                }
                catch { return false; }
            }
            set { SetOption(PathType.BT, PreferenceCategory.User, "IdentifyCitationsWithinParentheses", Convert.ToString(value), false); }
        }

        /// <summary>
        ///  indicates when sending a doc to WEST was chosen
        /// </summary>		
        public bool SendDocToWest
        {
            // No catch here, unlike SendDocToKM, so a missing value throws.
            get { return Boolean.Parse((string)GetOption(PathType.BT, "SendDocumentToWest")); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "SendDocumentToWest", Convert.ToString(value), false); }
        }

        /// <summary>
        ///  flag to indicate KM has been chosen
        /// </summary>
        public bool SendDocToKM
        {
            get
            {
                try
                {
                    return Boolean.Parse((string)GetOption(PathType.BT, "SendDocumentToKM"));
                }
                catch { return false; }
            }
            set { SetOption(PathType.BT, PreferenceCategory.User, "SendDocumentToKM", Convert.ToString(value)); }
        }

        /// <summary>
        ///  flag to indicate sending a doc to WEST is allowed
        /// </summary>
        public bool SendDocToWestAllowed
        {
            get
            {
                try
                {
                    return Convert.ToBoolean(GetOption(PathType.CFT, "SendDocumentToWestAllowed"));
                }
                catch
                {
                    return false;
                }
            }
            set { SetOption(PathType.CFT, PreferenceCategory.User, "SendDocumentToWestAllowed", value.ToString(), false); }
        }

        /// <summary>
        ///  flag which denotes if the user has chosen to identify ProForma Citations.
        /// </summary>		
        public bool IdentifyProFormaCitations
        {
            get
            {
                try
                {
                    return Convert.ToBoolean(GetOption(PathType.BT, "IdentifyProFormaCitations"));
                }
                catch { return false; }
            }
            set { SetOption(PathType.BT, PreferenceCategory.User, "IdentifyProFormaCitations", value.ToString()); }
        }

        /// <summary>
        ///  flag which denotes if the user has chosen to include sub folders.
        /// </summary>		
        public bool IncludeSubFolders
        {
            get { return Convert.ToBoolean(GetOption(PathType.BT_IndexAdmin, "IncludeSubFolders")); }
            set { SetOption(PathType.BT_IndexAdmin, PreferenceCategory.User, "IncludeSubFolders", value.ToString()); }
        }

        /// <summary>
        ///  flag which denotes if the user has chosen to Talk to the Local Server
        /// </summary>		
        public bool ShowLocal
        {
            get
            {
                var value=GetOption(PathType.BT_WordIntegeration, "ShowLocal") as string;
                // Accepts both "1" and any casing of "true"; everything else, null included, is
                // false.
                return value == "1" || (value != null && value.ToLower() == "true");
            }
            set { SetOption(PathType.BT_WordIntegeration, PreferenceCategory.User, "ShowLocal", value.ToString()); }
        }

        /// <summary>
        ///  override value set by DBA
        /// </summary>	
        public string ReportURLOverride
        {
            get { return (string)GetOption(PathType.BT, "ReportURLOverride"); }
        }

        /// <summary>
        ///  override value set by DBA
        /// </summary>		
        public string MonitorURLOverride
        {
            get { return (string)GetOption(PathType.BT, "MonitorURLOverride"); }
        }

        /// <summary>
        ///  Local Jurisdiction value
        /// </summary>		
        public string LocalJurisdiction
        {
            get { return (string)GetOption(PathType.BT, "LocalJurisdiction"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "LocalJurisdiction", value); }
        }

        /// <summary>
        ///  Local Jurisdiction value
        /// </summary>	
        public string LocalJurisdictionAbbr
        {
            get { return (string)GetOption(PathType.BT, "LocalJurisdictionAbbr"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "LocalJurisdictionAbbr", value); }
        }

        /// <summary>
        ///  file extensions to which index is applicable to
        /// </summary>
        public string[] ValidExtensions
        {
            get
            {
                char[] arrSplitter = new char[] { ';' };
                string sTypes = ((string)GetOption(PathType.BT, "Extensions")); //Get
                // Splits on ';' into at most 100 parts; any remainder stays joined in the last
                // part. A missing value throws on the null reference.
                string[] arr = sTypes.Split(arrSplitter, 100);
                return arr;

            }
        }

        /// <summary>
        ///  which server to use
        /// </summary>
        public string IndexServerURL { get { 
            // When KM cite checking is on, the KM server replaces the RemoteServer setting, and
            // CitatorServerURL follows it.
            if (UsingKMCiteRec)
            {
                return KMServerURL;
            }
            return (string)GetOption(PathType.BT_Server, "RemoteServer"); }
        
        }

        /// <summary>
        ///  KM Server URL
        /// </summary>
        public string KMServerURL
        {
            get
            {
                // Read from System settings, not User; an empty string is returned as null so
                // callers only test for null.
                var url = GetOption(PathType.DA, "WestKMUrl", PreferenceCategory.System) as string;
                if (string.IsNullOrEmpty(url))
                    return null;
                return url;
            }
            set { SetOption(PathType.DA, PreferenceCategory.System, "WestKMUrl", value); }
        }

        /// <summary>
        ///  KM Key Code
        /// </summary>
        public string KMKeyCode
        {
            get
            {
                // Read without decryption.
                var key = GetOption(PathType.DA, "WestKMKeyCode", PreferenceCategory.System, false) as string;
                if (string.IsNullOrEmpty(key))
                    return null;
                return key;
            }
        }

        /// <summary>
        ///  KM Username
        /// </summary>
        public string KmUsername
        {
            get { return (string)GetOption(PathType.BT, "KmUserName"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "KmUserName", value, true); }
        }

        /// <summary>
        ///  KM Password
        /// </summary>
        public string KmPassword
        {
            get { return (string)GetOption(PathType.BT, "KmP"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "KmP", value, true); }
        }

        /// <summary>
        ///  Flag whether the user has selected to save the KM password or not
        /// </summary>
        public bool SaveKMPass
        {
            get
            {
                try
                {
                    return Convert.ToBoolean(GetOption(PathType.BT, "SaveKMPass"));
                }
                catch { return false; }
            }
            set
            {
                SetOption(PathType.BT, PreferenceCategory.User, "SaveKMPass", value.ToString());
            }
        }

        public bool KMLastLoginSuccessful
        {
            get
            {
                try
                {
                    return Convert.ToBoolean(GetOption(PathType.BT, "KMLastLoginSuccessful"));
                }
                catch { return false; }
            }
            set
            {
                SetOption(PathType.BT, PreferenceCategory.User, "KMLastLoginSuccessful", value.ToString());
            }
        }

        /// <summary>
        ///  URL for Citator Service
        /// </summary>
        public string CitatorServerURL
        {
            get
            {
                return IndexServerURL;
            }
        }

        /// <summary>
        ///  User Name to be filled upon opening each doc
        /// </summary>
        public string UserName
        {
            get { return (string)GetOption(PathType.BT, "UserName"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "UserName", value); }
        }

        /// <summary>
        ///  Firm Name to be filled upon opening each doc
        /// </summary>
        public string FirmNameShort
        {
            get { return (string)GetOption(PathType.BT, "FirmNameShort"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "FirmNameShort", value); }
        }

        /// <summary>
        ///  Firm Name to be filled upon opening each doc
        /// </summary>
        public string FirmName
        {
            get { return (string)GetOption(PathType.BT, "FirmName"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "FirmName", value); }
        }

        /// <summary>
        ///  File path to read and write the data file
        /// </summary>
        public string DataFilePath
        {
            get
            {
                WsfConfig config = new WsfConfig(); ;
                // TargetDir comes from WsfConfig, not from the stores given to this instance; the
                // result always ends with a backslash.
                return config.TargetDir + @"\Common\CiteFinderTool" + @"\";
            }
        }

        /// <summary>
        ///  Home Name to be setup via reg key on installation
        /// </summary>
        public string InstallDir
        {
            get { return (string)GetOption(PathType.BT, "InstallDir"); }
        }

        /// <summary>
        ///  URL to open help document on a remote server
        /// </summary>
        public string HelpURL
        {
            get { return ((string)GetOption(PathType.Common, "HelpURL")); }
        }

        public string RSValForURL
        {
            get { return ((string)GetOption(PathType.BT, "RSValForURL")); }
        }

        /// <summary>
        ///  Determines whether the current install is configured for KM process
        /// </summary>
        public bool IsKMClient
        {
            get
            {
                // A whitespace-only URL counts as not a KM client.
                if (!string.IsNullOrWhiteSpace(KMServerURL))
                    return true;
                return false;
            }
        }

        /// <summary>
        ///  Determines whether the current environment is configured to use KM instead of
        ///  RS. This is a more strict check the IsKMClient property. For a KM environment,
        ///  this flag must also be set to true.
        /// </summary>
        public bool UsingKMCiteRec
        {
            get
            {
                if (IsKMClient && SendDocToKM)
                    return true;
                return false;
            }
        }

        /// <summary>
        ///  Flag which states what to do with markup upon closing a document
        /// </summary>
        public bool DeleteMarkupAtClose
        {
            get { return (Convert.ToBoolean(GetOption(PathType.BT, "DeleteMarkupAtClose"))); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "DeleteMarkupAtClose", value.ToString()); }
        }

        /// <summary>
        ///  Flag which states to keep italic and underline formatting
        /// </summary>
        public bool KeepItalicUlineFormatting
        {
            get { return (Convert.ToBoolean(GetOption(PathType.BT, "KeepItalicUlineFormatting"))); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "KeepItalicUlineFormatting", value.ToString()); }
        }

        /// <summary>
        /// Number of days Logs to keep
        /// </summary>
        public int DaystoLog
        {
            // A missing value makes Int32.Parse throw, and DeleteOldFiles then fails before
            // deleting anything.
            get { return Int32.Parse((string)GetOption(PathType.BT_IndexAdmin, "DaystoLog")); }
            set { SetOption(PathType.BT_IndexAdmin, PreferenceCategory.User, "DaystoLog", value); }
        }
        public DateTime LastDateTimeCheck
        {
            get {
                string storedValue = (string)GetOption(PathType.BT_IndexAdmin, "LastDateTimeCheck");
                // With nothing stored, reports the current time instead of failing.
                if (string.IsNullOrWhiteSpace(storedValue))
                    return DateTime.Now;
                return Convert.ToDateTime(storedValue);
            }
              
              set { SetOption(PathType.BT_IndexAdmin, PreferenceCategory.User, "LastDateTimeCheck", value); }
        }

        private string PromptForPassword()
        {
            return _configHelper.PromptForPassword();
        }

        /// <summary>
        /// Reads the stored password without ever prompting; null, empty or a read failure all give
        /// "".
        /// </summary>
        public string AdminToolPasswordNoPrompt
        {
            get
            {
                try
                {
                    string password = (string)GetOption(PathType.WSF_WELVOLIA_Common, "WLP");
                    if (string.IsNullOrEmpty(password))
                        password="";

                    return password;
                }
                catch
                {
                    return "";
                }

            }
        }
        /// <summary>
        /// admin tool password. this will prompt the user for the password if their wlp registry key is null
        /// </summary>
        public string AdminToolPassword
        {
            get
            {
                string password;
                try
                {
                    password = (string)GetOption(PathType.WSF_WELVOLIA_Common, "WLP");
                    if (string.IsNullOrEmpty(password))
                    {
                        password = PromptForPassword();
                        // Stores the prompted value, so the next read returns it without prompting
                        // again; an empty reply is stored too and causes a fresh prompt next time.
                        AdminToolPassword = password;
                    }
                    return password;
                }
                catch
                {
                    // A read failure also prompts and stores the typed value.
                    var value = PromptForPassword();
                    AdminToolPassword = value;
                    return value;
                }
            }
            set { SetOption(PathType.WSF_WELVOLIA_Common, PreferenceCategory.User, "WLP", value, true); }
        }

        public string AdminToolPasswordForKeyCite
        {
            get
            {
                try
                {
                    string password = (string)GetOption(PathType.WSF_WELVOLIA_Common, "WLP");
                    if (string.IsNullOrEmpty(password))
                        password = "NOWLPWD";

                    return password;
                }
                catch
                {
                    return "NOWLPWD";
                }
            }
        }
        /// <summary>
        /// SavePW - indicates whether the password had been saved. 
        /// </summary>
        public bool SavePW
        {
            get
            {
                var saveUserPassword=(string)GetOption(PathType.BT, "SaveUSRPW");
                bool savePassword;
                // TryParse leaves false for null or text other than true/false, so a missing value
                // does not throw here.
                Boolean.TryParse(saveUserPassword, out savePassword);
                // if SaveUsrPw is "True", return true
                if (savePassword)
                {
                    return true;
                }

                // If this is a KM environment automatically return true
                if (IsKMClient && SaveKMPass)
                {
                    return true;
                }

                return false;
            }
            set { SetOption(PathType.BT, PreferenceCategory.User, "SaveUSRPW", value, false); }
        }

        /// <summary>
        /// The get property only for access to the client ID
        /// Client ID has been moved to HKLM so it can be set by the client (DBA) outside of the tool. 
        /// This means the tool can be deployed as one big install file, with each locations client ID set externally
        /// </summary>
        public string AuthenticationClientID
        {
            get
            {
                var sClientID = (string)GetOption(PathType.BT, "ClientID", PreferenceCategory.System);
                return sClientID;
            }

        }

        /// <summary>
        /// indicates whether the user should be prompted for the client ID or not. 
        /// </summary>
        public bool PromptForClientID
        {
            get { return Convert.ToBoolean(GetOption(PathType.BT, "PromptClientID")); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "PromptClientID", value, false); }
        }

        /// <summary>
        /// Iindicates if the user adming requires auto-login
        /// </summary>
        public bool RequireAutoLogin
        {
            get { return Convert.ToBoolean(GetOption(PathType.BT, "RequireAutoLogin")); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "RequireAutoLogin", value, false); }
        }

        /// <summary>
        /// passes the target URL, saved in the registry from the last time
        /// it was set in the tool
        /// </summary>
        public string TargetURL
        {
            get { return (string)GetOption(PathType.BT, "TargetURL"); }
            set { SetOption(PathType.BT, PreferenceCategory.User, "TargetURL", value); }
        }

        /// <summary>
        /// OPUserName - saved in the settings..
        /// </summary>
        public string OPUserName
        {
            get
            {
                // UseDifferentSignon chooses which path holds the value; reads and writes must
                // make the same choice or values are lost between the two paths.
                if (UseDifferentSignon)
                {
                    return (string)GetOption(PathType.BT, "OPUserName");
                }
                return (string)GetOption(PathType.WSF_WELVOLIA_Common, "OPUserName");
               
            }
            set
            {
                if (UseDifferentSignon)
                {                    
                    SetOption(PathType.BT, PreferenceCategory.User, "OPUserName", value, true); 
                    return;
                }
                SetOption(PathType.WSF_WELVOLIA_Common, PreferenceCategory.User, "OPUserName", value, true);
                
            }
        }

        /// <summary>
        /// OnePassPassword - saved in the settings..
        /// </summary>
        public string OnePassPassword
        {
            get
            {
                if (UseDifferentSignon)
                {
                    return (string)GetOption(PathType.BT, "P");
                }
                return (string)GetOption(PathType.WSF_WELVOLIA_Common, "P");
            }
            set
            {
                if (UseDifferentSignon)
                {
                    SetOption(PathType.BT, PreferenceCategory.User, "P", value, true);
                    return;
                }
                SetOption(PathType.WSF_WELVOLIA_Common, PreferenceCategory.User, "P", value, true);                
            }

        }

        /// <summary>
        /// to be retrieved from the HKLM key named WLP
        /// </summary>
        public string WestlawPassword
        {
            get 
            {
                // Both branches use the same path, so the flag does not change where this value is
                // kept.
                if (UseDifferentSignon)
                {
                    // If this is a KM environment return the user password
                    return (string)GetOption(PathType.WSF_WELVOLIA_Common, "WLP");
                }

                // Return the user password
                return (string)GetOption(PathType.WSF_WELVOLIA_Common, "WLP");
            }
            set 
            {
                if (UseDifferentSignon)
                {
                    SetOption(PathType.WSF_WELVOLIA_Common, PreferenceCategory.User, "WLP", value, true);
                    return;
                }
                SetOption(PathType.WSF_WELVOLIA_Common, PreferenceCategory.User, "WLP", value, true);
            }
        }

        /// <summary>
        /// indicates whether we are using one password for OP and WLP. ONLY used for KM versions, but those accounts
        /// are finicky
        /// </summary>
        private bool UseDifferentSignon
        {
            // Read on every access of the properties above; a missing or non-boolean value makes
            // them throw.
            get { return Convert.ToBoolean(GetOption(PathType.WSF_WELVOLIA, "useDifferentSignOn")); }
        }

        #endregion Public Properties

        /// <summary>
        /// Lock down lifetime
        /// </summary>
        /// <returns>null</returns>
        public override object InitializeLifetimeService()
        {
            // Null lease keeps this remoted object alive for as long as the AppDomain runs rather
            // than expiring.
            return null;
        }
    }//end Config
}
