/*
 * Decides whether this installation holds a working license and keeps that answer in a shared
 * cache under the key bLicenseValidated. LicenseCheck drives the flow through LicenseVerification,
 * which first tries LicenseValidation. That step trusts a saved check time younger than one day
 * and otherwise asks the server through ValidateWithServer. If validation fails, an activation
 * dialog is shown and LicenseActivation asks the server for the license tied to the key, address
 * list, machine name and product list. Configuration, the service manager, the file reader and the
 * dialog are injected or created lazily, and the most recently constructed object becomes the
 * shared Instance.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects.Interfaces;
using Minerex.West.DraftingAssistant.DataAccess.UI;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.Drafting.ServiceIntegration;
using Minerex.West.Drafting.ServiceIntegration.Interfaces;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// This class is not exposed to Office!
    /// </summary>
    internal class Licensing
    {
        #region Members
        /// <summary>
        /// Static, so every instance shares one cache. A constructor given no cache helper leaves
        /// whatever an earlier one set.
        /// </summary>
        static IDataCache _globalCache;
        private static Licensing _licensing;
        private static readonly object _lock2 = new object();

        private Utilities.Interfaces.IConfig _config;
        private Minerex.West.Welvolia.Configuration.IWsfConfig _wsfConfig;
        private IServiceManager _serviceManager;
        /// <summary>
        /// Set only when the activation dialog returns Cancel and reset only by Init. After a
        /// cancel, LicenseCheck therefore returns false without prompting again, unless the cache
        /// already reports validated.
        /// </summary>
        private bool _isCancel;
        /// <summary>
        /// Computed once per process and shared by all instances. An empty result is not kept, so
        /// it is rebuilt on the next read.
        /// </summary>
        private static string _macAddress = string.Empty;
        private IFileAccessor _fileAccessor;
        private IDialog _dialog;
        #endregion

        #region Constructors

        /// <summary>
        /// I made it private because it should be instantiated through Instance property.
        /// If take it from config then validation will not work properly due to fact that we have singleton
        /// </summary>
        private Licensing()
            : this(null)
        { }

        /// <summary>
        /// A cleaner constructor for testing
        /// </summary>
        /// <param name="config"></param>
        public Licensing(Utilities.Interfaces.IConfig config)
            : this(config, null, null, null, new DataCacheHelper())
        { }

        /// <summary>
        /// Can be used for testing
        /// </summary>
        /// <param name="config"></param>
        /// <param name="sm"></param>
        public Licensing(Utilities.Interfaces.IConfig config, IServiceManager sm, IFileAccessor fileAccessor, IDialog dialog, IDataCacheHelper cacheHelper)
        {
            _config = config;
            _serviceManager = sm;
            _fileAccessor = fileAccessor;
            _dialog = dialog;
            // A null helper keeps the static cache unchanged. Validated reads that cache, so some
            // cache must have been set before it is used.
            if (cacheHelper != null)
            {
                _globalCache = cacheHelper.GetGlobalCache();                
            }
            Init();
        }

        /// <summary>
        /// This method sets default values of private fields.
        /// It was created for tests purposes - fields were changed in tests,
        /// and it was needed to restore initial values of private fields.
        /// </summary>
        private void Init()
        {
            // Every constructor ends here, so the newest object replaces the one Instance returns.
            _licensing = this;            
            _isCancel = false;
            ShowErrorBox = true;
        }

        #endregion

        #region Private Properties

        internal Utilities.Interfaces.IConfig ConfigInstanceDA
        {
            // Built on first use when no config was passed in, which the parameterless path relies
            // on.
            get { return _config ?? (_config = new Utilities.Config());  }
        }        

        internal IWsfConfig ConfigInstanceWSF
        {
            get { return _wsfConfig ?? (_wsfConfig = new WsfConfig()); }
        }
        #endregion

        #region Properties

        public static Licensing Instance
        {
            get
            {
                // Not locked. The constructor already stores itself through Init, so the
                // assignment below keeps that same object.
                Licensing lc = _licensing ?? new Licensing();
                _licensing = lc;
                return lc;
            }
        }

        private IServiceManager GetServiceManager
        {
            get
            {
                return _serviceManager ?? (_serviceManager = new ServiceManager(ConfigInstanceDA, ConfigInstanceWSF));
            }
        }
        #endregion

        #region protected Properties

        protected bool Debug
        {
            get { return ConfigInstanceDA.Debug; }
        }

        #endregion

        #region Public Properties

        internal bool Validated
        {
            get
            {
                var cachedValue = _globalCache.Get("bLicenseValidated") as string;
                // Only the exact string "true" counts. A missing entry, "false" or any other text
                // reads as not validated.
                return !string.IsNullOrWhiteSpace(cachedValue) && cachedValue.Equals("true");
                
            }
            private set
            {
                _globalCache.Set("bLicenseValidated", value ? "true" : "false");
            }
        }

        /// <summary>
        /// Flag which mows you to suppress messages to user in unit tests.
        /// </summary>
        public bool ShowErrorBox { get; set; }

        #endregion

        protected string WebApp
        {
            get
            {
                return ConfigInstanceDA.WebApp;
            }
        }

        protected string LicenseValidateDate
        {
            get { return ConfigInstanceDA.LicenseValidateDate; }
            set { ConfigInstanceDA.LicenseValidateDate = value; }
        }

        protected string LawType
        {
            get { return ConfigInstanceDA.LawType; }
            set { ConfigInstanceDA.LawType = value; }
        }

        protected bool IsLitInstall
        {
            get
            {
                bool isLit = false;
                // A missing or unparsable config value counts as not an IsLitInstall installation.
                if(bool.TryParse(ConfigInstanceDA.IsLitInstall, out isLit))
                {
                    return isLit;
                }
                return false;
            }
        }

        public string LicenseKey
        {
            get { return ConfigInstanceDA.LicenseKey; }
        }

        public string MachineName
        {
            get { return Environment.MachineName; }
        }

        public static string MacAddresses
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_macAddress))
                    return _macAddress;
                return _macAddress = Instance.GetClientMacAddress();
            }
        }

        protected internal string ProductNames
        {
            get
            {
                // Created lazily when no reader was injected through the constructor.
                if (_fileAccessor == null)
                {
                    _fileAccessor = new FileAccessor();
                }
                try
                {  
                    return _fileAccessor.ReadTextFromFile(Path.Combine(WebApp, "Products.json"));
                }
                catch (Exception)
                {
                    // Any failure, including a missing file or a null WebApp path, falls back to
                    // this fixed colon-separated list. The list is sent to the server exactly like
                    // the file's contents would be.
                    return "DALITIGATION:DATRANSACTIONAL:FC SEARCH BUTTON:ORION SEARCH BUTTON:DESKTOP PLC";
                }
            }
        }

        public string ValidatedProductNames { get; private set; }

        public bool LicenseCheck()
        {
            // The lock makes concurrent checks wait, so only one thread at a time can reach the
            // dialog, and a later thread sees the cached result.
            lock (_lock2)
            {
                if (Validated) return true;
                try
                {
                    LicenseVerification();
                }
                catch (Exception ex)
                {
                    // An exception ends verification. The return value then depends only on
                    // whether the user cancelled, not on Validated.
                    this.ShowErrorMessage(@"Fatal Error: Failed to verify License." + Environment.NewLine + Environment.NewLine + ex.Message );   
                }
                
                // Also true when the loop ended through validation or activation; false only after
                // a Cancel in the dialog.
                return !_isCancel;
            }
        }

        public bool PromptForLicenseActivation()
        {
            if (_dialog == null)
            {
                _dialog = new License();
            }

            // Any result other than OK or Cancel returns false without setting the cancel flag, so
            // LicenseVerification loops and shows the dialog again.
            DialogResult result = _dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                LicenseActivation();
                if(Validated)
                {
                    // Stores the server's product names so later ValidateWithServer calls can
                    // compare against them, and records the current time in invariant format as
                    // the last check.
                    LawType = ValidatedProductNames;
                    LicenseValidateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                    return true;
                }
            }
            else if (result == DialogResult.Cancel)
                _isCancel = true;
            return false;
        }

        #region Private Methods

        private string GetClientMacAddress()
        {
            string macAddress = string.Empty;
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
            // Bytes within one adapter are joined with hyphens, and adapters are appended one
            // after another in enumeration order with nothing between them. A six-byte address
            // reads like 0A-1B-2C-3D-4E-5F, and an adapter with no address adds nothing.
            foreach (NetworkInterface adapter in interfaces)
            {
                PhysicalAddress address = adapter.GetPhysicalAddress();
                byte[] bytes = address.GetAddressBytes();
                for (int i = 0; i < bytes.Length; i++)
                {
                    macAddress += bytes[i].ToString("X2");
                    if (i < bytes.Length - 1)
                    {
                        macAddress += "-";
                    }
                }
            }
            return macAddress;
        }


        internal string ConstructLicenseInformation()
        {
            return MacAddresses + ":" + MachineName + ":" + LicenseKey;
        }

        internal void LicenseVerification()
        {
            // Loops until LicenseValidation succeeds, activation succeeds, or the user cancels. A
            // failed activation after OK goes round again.
            while (!_isCancel)
            {
                if (LicenseValidation())
                    break;
                
                if (PromptForLicenseActivation())
                {
                    return;
                }
            } 
        }

        internal void LicenseActivation()
        {
            try
            {
                if (!Validated)
                {
                    ResponseLicense rl = RetrieveLicense();

                    // The server answer counts only if it echoes the same key and marks it valid.
                    // A null response or null user is treated as no license, without raising an
                    // exception.
                    if (rl != null && rl.user != null && rl.user.regKey == LicenseKey && rl.user.isValid)
                    {
                        ValidatedProductNames = rl.user.productNames;
                        // Even with a matching valid key, Validated is set only for IsLitInstall
                        // or a product list containing DATRANSACTIONAL. Otherwise the product
                        // names are kept but the user is asked again.
                        if(IsLitInstall || ValidatedProductNames.Contains("DATRANSACTIONAL"))
                        { 
                            Validated = true;
                            ShowErrorMessage("license activation is successful", "License Activation");
                        } 
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including one from the service call, shows this message and
                // leaves Validated unchanged.
                ShowErrorMessage("License Validation Unsuccessful.");

            }

        }

        private bool LicenseValidation()
        {
            if (!Validated)
            {
                // The saved time is written in invariant culture and read back with TryParse. An
                // empty or unparsable value returns false, which leads to the activation dialog.
                string validatedDate = LicenseValidateDate;
                DateTime currentDate = DateTime.Now;
                DateTime prevDate = DateTime.MinValue;
                try
                {
                    if (!DateTime.TryParse(validatedDate, out prevDate))
                        return false;
                }
                // RLCD is not a date
                catch (ArgumentOutOfRangeException)
                {
                    if (Debug)
                    {
                        LogError(@"LicenseValidation() method: exception : LicenseValidateDate- RLCD is not correct format");
                    }
                }
                // A check saved 30 hours ago gives a deadline 6 hours in the past, which is
                // earlier than now, so the server is asked. A check saved 10 hours ago gives a
                // deadline 14 hours ahead, and the license is accepted without a server call.
                DateTime rlcd = prevDate.AddDays(1); // 1 day as RLCD  
                    
                // if i compare the dates and 1 day has passed
                if (rlcd.CompareTo(currentDate) < 0)
                {
                    if (!ValidateWithServer()) return false;
                    // Only a successful server check moves the saved time forward, which restarts
                    // the one-day window.
                    LicenseValidateDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                }
                // Cached so that LicenseCheck returns at once on later calls.
                Validated = true;
                
               
            }
            return true;
        }

        internal bool ValidateWithServer()
        {
            try
            {
                ResponseValidation validation = RetrieveValidation();
                // A nonzero status rejects the license. A null response or null user throws, and
                // the catch handles it as a failure.
                if (validation.ServiceStatus.StatusCode != 0)
                {
                    ShowErrorMessage("The license doesnt match the installed version", "License Validation");
                    return false;
                }
                // An empty LawType skips this comparison, so before the first activation any
                // product list from the server is accepted.
                if (!string.IsNullOrWhiteSpace(LawType) && LawType != validation.user.productNames)
                {
                    ShowErrorMessage("The license doesnt match the installed version", "License Validation");
                    return false;
                }
            }
            catch (Exception e)
            {
                // Errors are logged only in Debug mode and never shown to the user here. The
                // caller then falls back to the activation dialog.
                if (Debug)
                {
                    LogError("LicenseValidation() method: exception after GetValidation : " + e.Message);
                }
                return false;
            }
            return true;
        }

        internal static void LogError(string message)
        {
            try
            {
                // Registers the source on first use. If that or the write fails, the message goes
                // to the console instead and no exception escapes.
                if (!EventLog.SourceExists("DraftingAssistant"))
                    EventLog.CreateEventSource("DraftingAssistant", @"Minerex West");

                EventLog.WriteEntry("DraftingAssistant", message, EventLogEntryType.Error, 234);

            }
            catch
            {
                Console.WriteLine(@"Exception writing to Event Log!");
            }
        }

        private ResponseLicense RetrieveLicense()
        {
            // Both server calls send the same four values, and ProductNames rereads the file on
            // each call.
            return GetServiceManager.GetLicense(LicenseKey, MacAddresses, MachineName, ProductNames);
        }

        private ResponseValidation RetrieveValidation()
        {
            return GetServiceManager.GetValidation(LicenseKey, MacAddresses, MachineName, ProductNames);
        }

        /// <summary>
        /// Setting ShowErrorBox to false silences every overload, so no message box appears.
        /// </summary>
        private void ShowErrorMessage(string text, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (ShowErrorBox)
            {
                MessageBox.Show(text, title, buttons, icon);
            }
        }

        private void ShowErrorMessage(string text, string title)
        {
            if (ShowErrorBox)
            {
                MessageBox.Show(text, title);
            }
        }

        private void ShowErrorMessage(string text)
        {
            if (ShowErrorBox)
            {
                MessageBox.Show(text);
            }
        }
        #endregion
    }
}
