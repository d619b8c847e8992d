/*
 * Exposes the product's settings as typed properties over a preference store opened under the name
 * "DraftingAssistant", plus a few values read from the registry and from feature XML files on
 * disk. Every store-backed property goes through GetOption or SetOption, which turn an OptionKey
 * into one of three key paths via GetPreferenceKey and then read or write a named value,
 * optionally encrypting on write. Reads always ask for the Personal category, while many setters
 * write to the Machine category instead. Sign-on credentials switch between this store and an
 * IWsfConfig according to that object's UseDifferentSignOn flag, and a few URLs prefer an override
 * entry when one is set.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using System.Windows.Forms;
using Minerex.West.DraftingAssistant.Utilities.Interfaces;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Minerex.West.Welvolia.Configuration;
using Crypto;

namespace Minerex.West.DraftingAssistant.Utilities
{
    /// <summary>
    /// Marked visible to COM so COM clients can create and call it; COM activation uses the public
    /// parameterless constructor, which builds the real store and IWsfConfig itself.
    /// </summary>
    [ComVisibleAttribute(true)]
    public class Config : IConfig, ICommonConfig
    {
        #region Constants

        public const string DRAFTING_PRODUCTID = "DRAFT";
        public const string WESTLAW_PRODUCTID = "WLW";
        public const string WESTLAWNEXT_PRODUCTID = "CBT";
        public const string ONEPASS_PRODUCTID = "ONE";
        /// <summary>
        /// Registry subkey prefixes under HKEY_LOCAL_MACHINE; GetBasePath picks one, and the
        /// trailing backslash lets a subkey name be appended directly, as TargetDir does with
        /// "Container".
        /// </summary>
        private const string _wowlocation = @"Software\Wow6432Node\Minerex West\";
        private const string _location = @"Software\Minerex West\";
        private const string DRAFTING_FEATURE_CONCOURSE = "Concourse";
        /// <summary>
        /// The three key paths that GetPreferenceKey maps OptionKey values onto; the Preferences
        /// path is textually below the DraftingAssistant path, but each is opened as its own
        /// product key.
        /// </summary>
        internal const string COMMON_KEY = "Product_Settings/Common";
        internal const string DRAFTING_ASSISTANT_KEY = "Product_Settings/DraftingAssistant";
        internal const string DRAFTING_ASSISTANT_PREFERENCES_KEY = "Product_Settings/DraftingAssistant/Preferences";

        #endregion

        #region Private fields

        /// <summary>
        /// The store backs every setting read or written through GetOption and SetOption;
        /// _wsfConfig supplies the shared sign-on values, the sign-on mode flag and the OnePass
        /// URL.
        /// </summary>
        private readonly IPreferenceStore _xmlDaConfigStore;
        private readonly IWsfConfig _wsfConfig;

        /// <summary>
        /// Selects only which of the three key paths a value lives under; GetPreferenceKey throws
        /// for any value outside these three members.
        /// </summary>
        private enum OptionKey { DA, DA_Preferences, Common }
        #region XMLNames
        /// <summary>
        /// Member names of these enums are the stored setting names, because the typed GetOption
        /// and SetOption overloads use name.ToString(); renaming a member changes which entry is
        /// read and written. Many properties below pass the same names as string literals instead,
        /// for example "InstallType" rather than DaName.InstallType, so both spellings must stay
        /// identical.
        /// </summary>
        internal enum DaName : int { InstallType, LitInstall, License, RLCD, InstallCheck, BrowsePath, AutoRefresh, CleanTemp, DatabaseType, DocAccess, DraftingServicesUrl, ACURL, FCURL, LocateAuthorityUrl, OptionsURL, WestlawURL, WestlawSearchURL, OverrideDraftingServicesUrl, OverrideDraftingDirectServicesUrl, OverrideServicesEnv, OverrideLocateAuthorityUrl, OverrideWestlawSearchURL, NativeAppChoiceText, ServerName, SetupType, ShareName, SupportedDocTypesWord, SupportedDocTypesWP, BinPath, WebApp, WebAppUrl, StoreWestlawContent, OPUserName, P, OnePassRegistered, PrismUserName, PrismP, DBUserName, DBPassword, DBInstanceName, UpdateDateTime, LocalDBType, UserID, UserDocAccess, UseUserStorage, LAJurisdictions, LADateRange, CleanWPHTML_UserContent, SaveZipToFileSystem, CleanWPHTML_WestContent, WLN, SearchToolbarType, WLNSearchURL, WLNProperURL, WLNCases, WLNStatutes, WLNBriefs, WLNMotions, WLNForms, WLNKeyRules, WLNModelDocs, WLNModelDocCategories, WLNJuris, WLNAuthSearch, PracticalLawPath, SignOffTest, RegistrationUrl, ChangePasswordUrl, LawType, FeatureSelectionMask, WLP};
        internal enum CommonName : int { Debug, UpdateNotification, UpdateNotificationLastRun, ProductUpdatesXmlPath, InstalledVersion, HelpURL, ConcourseEnabledInstalled, OnePassRegisteredProducts, StaticContentRoot, StaticContentBaseRoute };
        internal enum DaPrefName : int { Templates, ViewingPane, Rules, DefaultCourt, DefaultCourtArea, DbBackup, dbBackupNum, DbBackupDateTime, CUFrequency, CUType, CULastChecked, TCULastChecked, IsUpgrade };

        /// <summary>
        /// The typed setters default to the Personal category and never encrypt; callers pass
        /// PreferenceCategory.Machine explicitly where a value is meant for the whole machine, as
        /// HelpURL does.
        /// </summary>
        private void SetOption(CommonName name, object value, PreferenceCategory category = PreferenceCategory.Personal)
        {
            SetOption(OptionKey.Common, category, name.ToString(), value);
        }

        private void SetOption(DaName name, object value, PreferenceCategory category = PreferenceCategory.Personal)
        {
            SetOption(OptionKey.DA, category, name.ToString(), value);
        }

        private void SetOption(DaPrefName name, object value, PreferenceCategory category = PreferenceCategory.Personal)
        {
            SetOption(OptionKey.DA_Preferences, category, name.ToString(), value);
        }

        /// <summary>
        /// Shorthand used by the string-named properties: writes in the Personal category without
        /// encryption.
        /// </summary>
        private void SetOption(OptionKey key, string name, object val)
        {
            SetOption(key, PreferenceCategory.Personal, name, val);
        }

        /// <summary>
        /// Every write ends here. The key is opened for the given category first, then the value
        /// goes through SetEncryptedValue when encrypted is true or SetValue otherwise; the read
        /// path has no matching flag and always calls GetValue.
        /// </summary>
        private void SetOption(OptionKey key, PreferenceCategory category, string name, object val, bool encrypted = false)
        {
            IPreferenceKey preferenceKey = GetPreferenceKey(key, category);
            if (encrypted)
            {
                preferenceKey.SetEncryptedValue(name, val);
            }
            else
            {
                preferenceKey.SetValue(name, val);
            }
        }

        /// <summary>
        /// The typed getters always read the Personal category, even for names whose setters write
        /// to Machine; how a Personal read relates to a Machine write is decided by
        /// IPreferenceKey.GetValue.
        /// </summary>
        private object GetOption(CommonName name)
        {
            return GetOption(OptionKey.Common, name.ToString(), PreferenceCategory.Personal);
        }

        private object GetOption(DaName name)
        {
            return GetOption(OptionKey.DA, name.ToString(), PreferenceCategory.Personal);
        }

        private object GetOption(DaPrefName name)
        {
            return GetOption(OptionKey.DA_Preferences, name.ToString(), PreferenceCategory.Personal);
        }

        /// <summary>
        /// Every read ends here; no caller in this class passes a category, so all reads use the
        /// Personal default. The raw object from GetValue is returned, and each property casts or
        /// converts it itself.
        /// </summary>
        private object GetOption(OptionKey key, string name, PreferenceCategory category = PreferenceCategory.Personal)
        {
            IPreferenceKey preferenceKey = GetPreferenceKey(key, category);
            return preferenceKey.GetValue(name);
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Default construction opens the store named "DraftingAssistant" and creates a new
        /// WsfConfig, so each Config instance holds its own pair of these objects.
        /// </summary>
        public Config()
        {
            _xmlDaConfigStore = PreferencesXmlStore.GetXmlStore("DraftingAssistant");
            _wsfConfig = new WsfConfig();
        }

        //used for unit tests
        internal Config(IPreferenceStore daConfigStore, IWsfConfig wsfConfig)
        {
            _xmlDaConfigStore = daConfigStore;
            _wsfConfig = wsfConfig;
        }
        #endregion


        /// <summary>
        /// Opens the key for the chosen path and category afresh on every read and write; this
        /// class keeps no key object between calls. A value outside the three members, such as
        /// (OptionKey)5, reaches the default branch and throws.
        /// </summary>
        private IPreferenceKey GetPreferenceKey(OptionKey optKey, PreferenceCategory category)
        {
            switch (optKey)
            {
                case OptionKey.DA:
                    return _xmlDaConfigStore.OpenProductKey(category, DRAFTING_ASSISTANT_KEY);
                case OptionKey.DA_Preferences:
                    return _xmlDaConfigStore.OpenProductKey(category, DRAFTING_ASSISTANT_PREFERENCES_KEY);
                case OptionKey.Common:
                    return _xmlDaConfigStore.OpenProductKey(category, COMMON_KEY);
                default:
                    throw new Exception("Invaild OptionKey provided: " + optKey);
            }
        }

        /// <summary>
        /// An alias: both accessors go through Templates, so the two properties always read and
        /// write the same DaPrefName.Templates entry.
        /// </summary>
        public string ModelDocuments
        {
            get
            {
                return Templates;
            }
            set
            {
                Templates = value;
            }
        }

        public string Templates
        {
            get
            {
                // The (string) cast gives null when the store returns null and throws
                // InvalidCastException when it returns a non-string object; every other property
                // here that casts the raw value behaves the same way.
                return (string)GetOption(DaPrefName.Templates);
            }
            set
            {
                SetOption(DaPrefName.Templates, value);
            }
        }

        public string ViewingPane
        {
            get
            {
                return (string)GetOption(DaPrefName.ViewingPane);
            }
            set
            {
                SetOption(DaPrefName.ViewingPane, value);
            }
        }

        public string Rules
        {
            get
            {
                return (string)GetOption(DaPrefName.Rules);
            }
            set
            {
                SetOption(DaPrefName.Rules, value);
            }
        }

        public string DefaultCourt
        {
            get
            {
                return (string)GetOption(DaPrefName.DefaultCourt);
            }
            set
            {
                SetOption(DaPrefName.DefaultCourt, value);
            }
        }

        public string DefaultCourtArea
        {
            get
            {
                return (string)GetOption(DaPrefName.DefaultCourtArea);
            }
            set
            {
                SetOption(DaPrefName.DefaultCourtArea, value);
            }
        }

        public bool DbBackup
        {
            get
            {
                // Convert.ToBoolean gives false for null, parses "true" or "False" in any letter
                // case, and throws FormatException for other text such as "yes"; this getter does
                // not catch that exception.
                string retVal = (string)GetOption(DaPrefName.DbBackup);
                return Convert.ToBoolean(retVal);
            }
            set
            {
                SetOption(DaPrefName.DbBackup, value);
            }
        }

        public string dbBackupNum
        {
            get
            {
                return (string)GetOption(DaPrefName.dbBackupNum);
            }
            set
            {
                SetOption(DaPrefName.dbBackupNum, value);
            }
        }

        public string DBBackupDateTime
        {
            get
            {
                // ToString() is used instead of a cast, so a non-string stored object comes back
                // as its text form, while a null value throws NullReferenceException; the Common
                // getters that call ToString() share this behaviour.
                return GetOption(DaPrefName.DbBackupDateTime).ToString();
            }
            set
            {
                SetOption(DaPrefName.DbBackupDateTime, value);
            }
        }

        public string HelpURL
        {
            get
            {
                return GetOption(CommonName.HelpURL).ToString();
            }
            set
            {
                // HelpURL, ConcourseEnabledInstalled, OnePassRegisteredProducts,
                // ProductUpdatesXmlPath, UpdateNotification and UpdateNotificationLastRun are all
                // written to the Machine category, whereas Debug keeps the Personal default.
                SetOption(CommonName.HelpURL, value, PreferenceCategory.Machine);
            }
        }

        public string ConcourseEnabledInstalled // Value passed in from the installer - indicates wether the broader product is available, distinct from weather the "extension" is installed
        {
            get
            {
                return GetOption(CommonName.ConcourseEnabledInstalled).ToString();
            }
            set
            {
                SetOption(CommonName.ConcourseEnabledInstalled, value, PreferenceCategory.Machine);
            }
        }

        public string StaticContentRoot // Value passed in from the installer - indicates where products provided html content files are located on the users local machine.
        {
            get
            {
                return GetOption(CommonName.StaticContentRoot).ToString();
            }
        }

        public string StaticContentBaseRoute // Value passed in from the installer - indicates the base route for products provided html content files available via the Native Server.
        {
            get
            {
                return GetOption(CommonName.StaticContentBaseRoute).ToString();
            }
        }
      
        public string OnePassRegisteredProducts // Value passed in from the installer - indicates what products are able to use WSF (i.e. one pass)
        {
            get
            {
                return GetOption(CommonName.OnePassRegisteredProducts).ToString();
            }
            set
            {
                SetOption(CommonName.OnePassRegisteredProducts, value, PreferenceCategory.Machine);
            }
        }
        
        public bool Debug
        {
            get
            {
                // Unlike DbBackup, any failure here, including FormatException on unparseable
                // text, yields false, so a missing or malformed Debug entry turns debugging off
                // instead of raising an error to the caller.
                try
                {
                    return Convert.ToBoolean(GetOption(CommonName.Debug));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                SetOption(CommonName.Debug, value);
            }
        }

        public string ProductUpdatesXmlPath
        {
            get
            {
                return (string)GetOption(CommonName.ProductUpdatesXmlPath);
            }

            set
            {
                SetOption(CommonName.ProductUpdatesXmlPath, value, PreferenceCategory.Machine);
            }
        }

        public string UpdateNotification
        {
            get
            {
                return (string)GetOption(CommonName.UpdateNotification);
            }
            set
            {
                SetOption(CommonName.UpdateNotification, value, PreferenceCategory.Machine);
            }
        }

        public string UpdateNotificationLastRun
        {
            get
            {
                return GetOption(CommonName.UpdateNotificationLastRun).ToString();
            }
            set
            {
                SetOption(CommonName.UpdateNotificationLastRun, value, PreferenceCategory.Machine);
            }
        }

        public string Version
        {
            get
            {
                // Read-only here; the property is named Version but reads the InstalledVersion
                // entry.
                return GetOption(CommonName.InstalledVersion).ToString();
            }
        }

        public string CUFrequency
        {
            get
            {
                // CUFrequency, CUType and CULastChecked pass string literals equal to DaPrefName
                // member names rather than using the typed overloads, so both forms address the
                // same Preferences entries.
                return (string)GetOption(OptionKey.DA_Preferences, "CUFrequency");
            }
            set
            {
                SetOption(OptionKey.DA_Preferences, "CUFrequency", value);
            }
        }

        public string CUType
        {
            get
            {
                string value = (string)GetOption(OptionKey.DA_Preferences, "CUType");

                // Convert.ToInt32 serves only as a numeric check and its result is discarded: "3"
                // is returned as "3", while non-numeric text such as "daily" makes it throw and
                // the getter returns "1". The replacement is not written back, so the stored text
                // stays as it was.
                try
                {
                    Convert.ToInt32(value);
                }
                catch (Exception)
                {
                    value = "1";
                }

                return value;
                
            }
            set
            {
                // Writes only when InstallType is "1"; for any other install type the assignment
                // is dropped without error, so a later read returns the previous value.
                if (InstallType.Equals("1"))
                {
                    SetOption(OptionKey.DA_Preferences, "CUType", value);
                }
            }
        }

        public string CULastChecked
        {
            get
            {
                // The null-conditional ToString() returns null for a null entry instead of
                // throwing, unlike the Common getters.
                return GetOption(OptionKey.DA_Preferences, "CULastChecked")?.ToString();
            }
            set
            {
                // The install type picks the category: "1" writes to Personal, "2" writes to
                // Machine, and any other value writes nothing; the getter always reads Personal.
                if (InstallType.Equals("1"))
                {
                    SetOption(OptionKey.DA_Preferences, "CULastChecked", value);
                }
                else if (InstallType.Equals("2"))
                {
                    SetOption(OptionKey.DA_Preferences, PreferenceCategory.Machine, "CULastChecked", value);
                }
            }
        }
        #region DaConfig

        /// <summary>
        /// Read-only here, and consulted by the CUType, CULastChecked and TCULastChecked setters to
        /// decide whether and where to write.
        /// </summary>
        public string InstallType
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "InstallType");
            }
        }
        public string IsLitInstall
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "LitInstall");
            }
        }

        public string LicenseKey
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "License");
            }
            set
            {
                // Written in plain form to Machine, while LicenseValidateDate (stored as "RLCD")
                // and InstallCheck are written encrypted to Machine; all three are read back
                // through the same GetValue path.
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "License", value);
            }
        }

        public string LicenseValidateDate
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "RLCD");
            }
            set
            {
                // The trailing true routes this write through SetEncryptedValue.
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "RLCD", value, true);
            }
        }

        public string InstallCheck
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "InstallCheck");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "InstallCheck", value, true);
            }
        }

        public string BrowsePath
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "BrowsePath");
            }
            set
            {
                SetOption(OptionKey.DA, "BrowsePath", value);
            }
        }

        public string AutoRefresh
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "AutoRefresh");
            }
            set
            {
                SetOption(OptionKey.DA, "AutoRefresh", value);
            }
        }

        public string CleanTemp
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "CleanTemp");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "CleanTemp", value);
            }
        }

        public string DatabaseType
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "DatabaseType");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "DatabaseType", value);
            }
        }
        
        public string DocAccess
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "DocAccess");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "DocAccess", value);
            }
        }

        public string DraftingServicesUrl
        {
            get
            {
                //If the local override is not empty, use that
                if (!string.IsNullOrEmpty(OverrideDraftingServicesUrl))
                {
                    return OverrideDraftingServicesUrl;
                }

                // Reached when the override is null or "", so setting the override to "" is enough
                // to fall back to this stored entry; the setter below always writes this base
                // entry, never the override.
                return (string)GetOption(OptionKey.DA, "DraftingServicesUrl");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "DraftingServicesUrl", value);
            }
        }

        public string OnePassServicesUrl
        {
            get
            {
                // Not kept in this store: the value always comes from IWsfConfig.OnePassURL, and
                // there is no setter.
                return _wsfConfig.OnePassURL;
            }
        }

        public string AuthorityCompilerUrl
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "ACURL");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "ACURL", value);
            }
        }

        public string FirmCentralUrl
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "FCURL");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "FCURL", value);
            }
        }

        public string ConcourseUrl
        {
            get
            {
                // Stored under the name "CCURL".
                return (string)GetOption(OptionKey.DA, "CCURL");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "CCURL", value);
            }
        }

        public string LocateAuthorityUrl
        {
            get
            {
                //If the local override is not empty, use that
                if (!string.IsNullOrEmpty(OverrideLocateAuthorityUrl))
                {
                    return OverrideLocateAuthorityUrl;
                }

                string value = (string)GetOption(OptionKey.DA, "LocateAuthorityUrl");

                //remove env var...
                value = value.Replace("?mst=3", "");

                return value;
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "LocateAuthorityUrl", value);
            }
        }

        public string OptionsURL
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "OptionsURL");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "OptionsURL", value);
            }
        }

        public string WestlawURL
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WestlawURL");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WestlawURL", value);
            }
        }

        public string WestlawSearchURL
        {
            get
            {
                //If the local override is not empty, use that
                if (!string.IsNullOrEmpty(OverrideWestlawSearchURL))
                {
                    return OverrideWestlawSearchURL;
                }
                // Same fallback as DraftingServicesUrl: OverrideWestlawSearchURL wins whenever it
                // is non-null and non-empty.
                return (string)GetOption(OptionKey.DA, "WestlawSearchURL");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WestlawSearchURL", value);
            }
        }

        /// <summary>
        /// The override entries are plain Machine values; the getters for DraftingServicesUrl,
        /// LocateAuthorityUrl and WestlawSearchURL read them first and use the base entry when they
        /// are null or empty.
        /// </summary>
        public string OverrideDraftingServicesUrl
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "OverrideDraftingServicesUrl");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "OverrideDraftingServicesUrl", value);
            }
        }

        public string OverrideDraftingDirectServicesUrl
        {
            get
            {               
                return (string)GetOption(OptionKey.DA, "OverrideDraftingDirectServicesUrl");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "OverrideDraftingDirectServicesUrl", value);
            }
        }

        public string OverrideServicesEnv
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "OverrideServicesEnv");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "OverrideServicesEnv", value);
            }
        }

        public string OverrideLocateAuthorityUrl
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "OverrideLocateAuthorityUrl");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "OverrideLocateAuthorityUrl", value);
            }
        }

        public string OverrideWestlawSearchURL
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "OverrideWestlawSearchURL");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "OverrideWestlawSearchURL", value);
            }
        }

        public string NativeAppChoiceText
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "NativeAppChoiceText");
            }
            set
            {
                // NativeAppChoiceText, BrowsePath, AutoRefresh, UpdateDateTime, UserID,
                // UserDocAccess, LocateAuthorityJurisdictions and LocateAuthorityDateRange use the
                // three-argument SetOption and so land in Personal, while most other DA setters
                // write to Machine.
                SetOption(OptionKey.DA, "NativeAppChoiceText", value);
            }
        }

        public string ServerName
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "ServerName");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "ServerName", value);
            }
        }

        public string SetupType
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "SetupType");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "SetupType", value);
            }
        }

        public string ShareName
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "ShareName");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "ShareName", value);
            }
        }

        public string SupportedDocTypesWord
        {
            get
            {
                // SupportedDocTypesWord and SupportedDocTypesWP have no setter here.
                return (string)GetOption(OptionKey.DA, "SupportedDocTypesWord");
            }
        }

        public string SupportedDocTypesWP
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "SupportedDocTypesWP");
            }
        }

        public string BinPath
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "BinPath");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "BinPath", value);
            }
        }

        public string WebApp
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WebApp");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WebApp", value);
            }
        }
        public string WebAppUrl
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WebAppUrl");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WebAppUrl", value);
            }
        }

        public string StoreWestlawContent
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "StoreWestlawContent");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "StoreWestlawContent", value);
            }
        }

        /// <summary>
        /// Set and retrieve encrypted OnePass User Name. Taken from the shared sign-on settings if different Signon = false.
        /// If different Signon = true, user enters username  through SignOn screen under Options.
        /// </summary>
        public string OnePassUserName
        {
            get
            {
                // UseDifferentSignon picks the source on each call: true reads the OPUserName
                // entry from the DA key, and false returns the shared IWsfConfig user name. The
                // setter follows the same switch, so a value written in one mode is not seen after
                // the flag changes, since nothing copies it across.
                if (UseDifferentSignon)
                {
                    return (string)GetOption(OptionKey.DA, DaName.OPUserName.ToString());
                }
                else
                {
                    return _wsfConfig.OnePassUserName;
                }
            }
            set
            {
                if (UseDifferentSignon)
                {
                    // Encrypted on write in the Personal category, under the name taken from
                    // DaName.OPUserName.
                    SetOption(OptionKey.DA, PreferenceCategory.Personal, DaName.OPUserName.ToString(), value, true);
                }
                else
                {
                    _wsfConfig.OnePassUserName = value;
                }
            }
        }

        public string Wlp
        {
            get
            {
                // Follows the OnePassUserName pattern: the WLP entry locally in the
                // different-sign-on mode, otherwise IWsfConfig.WestLawPassword.
                if (UseDifferentSignon)
                {
                    return (string)GetOption(OptionKey.DA, DaName.WLP.ToString());
                }
                else
                {
                    return _wsfConfig.WestLawPassword;
                }
            }
            set
            {
                if (UseDifferentSignon)
                {
                    SetOption(OptionKey.DA, PreferenceCategory.Personal, DaName.WLP.ToString(), value, true);
                }
                else
                {
                    _wsfConfig.WestLawPassword = value;
                }
            }
        }

        /// <summary>
        /// Set and retrieve encrypted OnePass Password. Taken from the shared sign-on settings if different Signon = false.
        /// If different Signon = true, user enters password through SignOn screen under Options.
        /// </summary>
        public string OnePassPassword
        {
            get
            {
                if (UseDifferentSignon)
                {
                    // Stored locally under the name "P", the same text as DaName.P, and written
                    // encrypted to Personal.
                    return (string)GetOption(OptionKey.DA, "P");
                }
                else
                {
                    return _wsfConfig.OnePassPassword;
                }
            }
            set
            {
                if (UseDifferentSignon)
                {
                    SetOption(OptionKey.DA, PreferenceCategory.Personal, "P", value, true);
                }
                else
                {
                    _wsfConfig.OnePassPassword = value;
                }
            }
        }

        private bool UseDifferentSignon
        {
            get
            {
                // Read from IWsfConfig on every access, so the credential properties follow any
                // change to the shared flag at once.
                return _wsfConfig.UseDifferentSignOn;
            }
        }

        public string OnePassRegistered
        {
            get
            {
                string retVal = (string)GetOption(OptionKey.DA, "OnePassRegistered");
                return retVal;
            }
            set
            {
                // OnePassRegistered, PrismUserName and PrismPassword are always written encrypted
                // to Personal, whatever UseDifferentSignon says.
                SetOption(OptionKey.DA, PreferenceCategory.Personal, "OnePassRegistered", value, true);
            }
        }

        public string PrismUserName
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "PrismUserName");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Personal, "PrismUserName", value, true);
            }
        }

        public string PrismPassword
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "PrismP");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Personal, "PrismP", value, true);
            }
        }

        public string DBUserName
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "DBUserName");
            }
            set
            {
                // DBUserName is written plain but DBPassword encrypted, both to Machine.
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "DBUserName", value);
            }
        }

        public string DBPassword
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "DBPassword");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "DBPassword", value, true);
            }
        }

        public string DBInstanceName
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "DBInstanceName");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "DBInstanceName", value);
            }
        }

        public string UpdateDateTime
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "UpdateDateTime");
            }
            set
            {
                SetOption(OptionKey.DA, "UpdateDateTime", value);
            }
        }

        public int LocalDBType
        {
            get
            {
                // Stored as text through value.ToString() and parsed back, so 2 is stored as "2"
                // and read as 2; non-numeric text throws FormatException and a null entry throws
                // on ToString().
                string localDBType = GetOption(OptionKey.DA, "LocalDBType").ToString();
                return Convert.ToInt32(localDBType);
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "LocalDBType", value.ToString());
            }
        }

        public string UserID
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "UserID");
            }
            set
            {
                SetOption(OptionKey.DA, "UserID", value);
            }
        }

        public string UserDocAccess
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "UserDocAccess");
            }
            set
            {
                SetOption(OptionKey.DA, "UserDocAccess", value);
            }
        }

        public bool UseUserStorage
        {
            get
            {
                // Kept under the Preferences key rather than the DA key, and parsed like DbBackup:
                // null gives false, and text other than a boolean literal throws.
                string useStorage = (string)GetOption(OptionKey.DA_Preferences, "UseUserStorage");
                return Convert.ToBoolean(useStorage);
            }
            set
            {
                SetOption(OptionKey.DA_Preferences, "UseUserStorage", value);
            }
        }

        public string LocateAuthorityJurisdictions
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "LAJurisdictions");
            }
            set
            {
                SetOption(OptionKey.DA, "LAJurisdictions", value);
            }
        }

        public string LocateAuthorityDateRange
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "LADateRange");
            }
            set
            {
                SetOption(OptionKey.DA, "LADateRange", value);
            }
        }

        public bool CleanWPHTML_UserContent
        {
            get
            {
                // Defaults to true only when the read, cast or parse throws, as for "maybe"; a
                // null entry still gives false, because Convert.ToBoolean returns false for a null
                // string.
                try
                {
                    string result = (string) GetOption(OptionKey.DA, "CleanWPHTML_UserContent");
                    return Convert.ToBoolean(result);
                } catch (Exception)
                {
                    return true;
                }
            }
            set
            {
                // Stored as the text "True" or "False" produced by bool.ToString().
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "CleanWPHTML_UserContent", value.ToString());
            }
        }

        public bool SaveZipToFileSystem
        {
            get
            {
                // Same parsing as CleanWPHTML_UserContent, but a failure defaults to false.
                try
                {
                    string result = (string)GetOption(OptionKey.DA, "SaveZipToFileSystem");
                    return Convert.ToBoolean(result);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "SaveZipToFileSystem", value);
            }
        }

        public bool CleanWPHTML_WestContent
        {
            get
            {
                // A failure here defaults to true, as for CleanWPHTML_UserContent.
                try
                {
                    string result = (string) GetOption(OptionKey.DA, "CleanWPHTML_WestContent");
                    return Convert.ToBoolean(result);
                }
                catch (Exception)
                {
                    return true;
                }
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "CleanWPHTML_WestContent", value);
            }
        }

        public WLUserType WLUserType
        {
            get
            {
                try
                {
                    // Enum.Parse accepts a case-sensitive member name or a numeric string; null,
                    // an unknown name or a failed cast all end in the catch and map to
                    // WLUserType.Unknown.
                    string result = (string)GetOption(DaName.WLN);
                    return (WLUserType)Enum.Parse(typeof(WLUserType), result);
                }
                catch {
                    return WLUserType.Unknown;
                } 
            }
            set
            {
                // Passes the enum value itself through the typed DaName overload, so it is written
                // to Personal under the name "WLN".
                SetOption(DaName.WLN, value);
            }
        }

        public string SearchToolbarType
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "SearchToolbarType");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "SearchToolbarType", value);
            }
        }

        public string WLNSearchURL
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNSearchURL");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNSearchURL", value);
            }
        }

        public string WLNProperURL
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNProperURL");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNProperURL", value);
            }
        }

        /// <summary>
        /// The WLN properties are plain Machine-category strings; WLNJurisdictions and
        /// WLNAuthoritySearch use the shorter stored names "WLNJuris" and "WLNAuthSearch".
        /// </summary>
        public string WLNCases
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNCases");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNCases", value);
            }
        }

        public string WLNStatutes
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNStatutes");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNStatutes", value);
            }
        }

        public string WLNBriefs
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNBriefs");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNBriefs", value);
            }
        }

        public string WLNMotions
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNMotions");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNMotions", value);
            }
        }

        public string WLNForms
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNForms");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNForms", value);
            }
        }

        public string WLNKeyRules
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNKeyRules");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNKeyRules", value);
            }
        }

        public string WLNModelDocs
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNModelDocs");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNModelDocs", value);
            }
        }

        public string WLNModelDocCategories
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNModelDocCategories");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNModelDocCategories", value);
            }
        }

        public string WLNJurisdictions
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNJuris");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNJuris", value);
            }
        }

        public string WLNAuthoritySearch
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "WLNAuthSearch");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "WLNAuthSearch", value);
            }
        }
        
        public string PracticalLawPath
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "PracticalLawPath");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "PracticalLawPath", value);
            }
        }

        public string SignOffTest
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "SignOffTest");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "SignOffTest", value);
            }
        }

        public string RegistrationUrl
        {
            get {
                string retVal = (string)GetOption(OptionKey.DA, "RegistrationUrl");
                // The pattern is unanchored and case-sensitive, so the stored text is returned
                // whenever any part of it matches the host pattern, and "" otherwise, as for a URL
                // on another domain; the setter stores any text without this check.
                if (Regex.IsMatch(retVal, @"(http(s)?://)?([a-z0-9-]+\.)*westlaw.com+(/[\w- ;,./?%&=]*)?"))
                {
                    return retVal;
                }
                return "";
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "RegistrationUrl", value);
            }
        }
        public string ChangePasswordUrl
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "ChangePasswordUrl");
            }
            set
            {
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "ChangePasswordUrl", value);
            }
        }
        public string LawType
        {
            get
            {
                return (string)GetOption(OptionKey.DA, "LawType");
            }
            set
            {
                // Written encrypted to Machine.
                SetOption(OptionKey.DA, PreferenceCategory.Machine, "LawType", value, true);
            }
        }

        public int FeatureInstalled
        {
            get
            {
                // The mask text is parsed to an int, so "6" gives 6; a null entry gives 0, because
                // Convert.ToInt32 returns 0 for a null string, and non-numeric text throws
                // FormatException.
                string featureMask = (string)GetOption(OptionKey.DA, "FeatureSelectionMask");
                return Convert.ToInt32(featureMask);
            }
        }
        public string TCULastChecked
        {
            get
            {
                return GetOption(OptionKey.DA_Preferences, "TCULastChecked")?.ToString();
            }
            set
            {
                // Same category rule as CULastChecked: "1" writes to Personal, "2" writes to
                // Machine, any other install type writes nothing.
                if (InstallType.Equals("1"))
                {
                    SetOption(OptionKey.DA_Preferences, "TCULastChecked", value);
                }
                else if (InstallType.Equals("2"))
                {
                    SetOption(OptionKey.DA_Preferences, PreferenceCategory.Machine, "TCULastChecked", value);
                }
            }
        }
        public string GetKeyValue(string sProduct)
        {

            try
            {
                // Returns the IsUpgrade preference as text; any exception, such as ToString() on a
                // null entry, yields an empty string.
                string sKeyValue = GetOption(OptionKey.DA_Preferences, "IsUpgrade").ToString();
                return sKeyValue;
            }
            catch
            {
                return "";
            }
        }
        #endregion

        private static string GetBasePath()
        {
            // On a 64-bit OS the Wow6432Node prefix is used, the registry branch that holds 32-bit
            // application keys; otherwise the plain prefix is used. The choice follows the OS, not
            // the bitness of the running process.
            if (Environment.Is64BitOperatingSystem)
            {
                return _wowlocation;
            }
            return _location;
        }

        public string TargetDir
        {
            get
            {
                // Opens the Container subkey read-only under HKEY_LOCAL_MACHINE; a missing key
                // yields String.Empty, otherwise the TargetDir value is returned as text, and the
                // using block closes the key handle.
                String containerKey = GetBasePath() + "Container";
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(containerKey))
                {
                    if (key != null)
                    {
                        Object targetDir = key.GetValue("TargetDir").ToString();
                        return targetDir.ToString();
                    }
                    return String.Empty;
                }
            }
        }

        public string CNBInit
        {
            get
            {
                Crypto.Crypto c = new Crypto.Crypto(CryptoType.AES, System.Text.Encoding.UTF8);

                string password = c.Decrypt(@"");

                return password;
            }
        }

        public string FeatureXmlTVersion
        {
            get
            {
                // Each access reloads this file from the common application data folder, and the
                // setter loads, edits and saves the whole file, so no document is cached between
                // calls. XmlResolver = null stops Load from fetching external DTDs or entities.
                string xmlFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Minerex\West\Container\Features\feature_draftingTest.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(xmlFile);
                // SelectSingleNode("version") returns the first direct child of the root element
                // with that name; a missing file makes Load throw, and a missing element leaves
                // node null so reading InnerText throws.
                XmlNode node = xdoc.DocumentElement.SelectSingleNode("version");
                string retVal = node.InnerText;
                return retVal;
            }
            set
            {
                string xmlFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Minerex\West\Container\Features\feature_draftingTest.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(xmlFile);
                XmlNode node = xdoc.DocumentElement.SelectSingleNode("version");
                // Replaces the element's text content, then saves the document back to the same
                // path.
                node.InnerText =value;
                xdoc.Save(xmlFile);
            }
        }

        public string WebAppUrlFeatureXml
        {
            get
            {
                // WebAppUrlFeatureXml and LocalAppUrlFeatureXml share one feature file but edit
                // different root children, url and localUrl; each setter reloads before editing,
                // so back-to-back writes to both keep each other's change.
                string xmlFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Minerex\West\Container\Features\feature_drafting.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(xmlFile);
                XmlNode node = xdoc.DocumentElement.SelectSingleNode("url");
                string retVal = node.InnerText;
                return retVal;
            }
            set
            {
                string xmlFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Minerex\West\Container\Features\feature_drafting.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(xmlFile);
                XmlNode node = xdoc.DocumentElement.SelectSingleNode("url");
                node.InnerText = value;
                xdoc.Save(xmlFile);
            }
        }


        public string LocalAppUrlFeatureXml
        {
            get
            {
                string xmlFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Minerex\West\Container\Features\feature_drafting.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(xmlFile);
                XmlNode node = xdoc.DocumentElement.SelectSingleNode("localUrl");
                string retVal = node.InnerText;
                return retVal;
            }
            set
            {
                string xmlFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Minerex\West\Container\Features\feature_drafting.xml";

                XmlDocument xdoc = new XmlDocument();
                xdoc.XmlResolver = null;
                xdoc.Load(xmlFile);
                XmlNode node = xdoc.DocumentElement.SelectSingleNode("localUrl");
                node.InnerText = value;
                xdoc.Save(xmlFile);
            }
        }

        public string ShareLocation
        {
            get
            {
                // Builds a UNC path from ServerName and ShareName, so "srv" and "docs" give
                // \\srv\docs; a null part concatenates as an empty string.
                return @"\\" + ServerName + @"\" + ShareName;
            }
        }
    }
}
