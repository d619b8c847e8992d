/*
 * A command-line helper that turns its arguments into a single command and runs it. The parser
 * does more than pick the command. It fills the shared static fields (input text, output file,
 * environment), and some switches (connection string, config keys, migration, credentials) do
 * their work on the spot while arguments are still being read. Main builds the configuration only
 * after parsing, so the chosen environment applies, then runs the command. The result goes to the
 * console and to the optional output file, and the error log is deleted. Any exception that
 * reaches Main, including one thrown by a switch during parsing, is written to the error log
 * instead.
 */
using System;
using System.Reflection;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Security.Cryptography.X509Certificates;

using Minerex.West.Welvolia.Configuration;

using Minerex.West.DraftingAssistant.Utilities;
using System.Collections.Generic;
using System.Security.AccessControl;
using Microsoft.Win32;
using Minerex.West.Welvolia;

namespace Minerex.West.DraftingAssistant.InstallShield
{
    class Program
    {
        // ReSharper disable InconsistentNaming
        // ReSharper disable UnusedMember.Local

        private enum CommandType {
            /// <summary>
            /// Unknown is what the parser returns when no command switch was seen or a required
            /// value was missing; Main then exits without writing anything.
            /// </summary>
            Unknown = 0,
            Encrypt,
            Decrypt,
            CreateDatabase,
            GetClientMacAddress,
            RunScripts,
            SetConnectionString,
            RijndaelEncrypt,
            TestKMServer,
            TestKMServerSilently,
            DeleteRegKey,
            AddOnePassRegistryKeysToCurrentUser,
            GetProductsFromLicense
        };
        /// <summary>
        /// A relative name, so the log is created in the process's current working directory.
        /// </summary>
        private const string ERROR_FILENAME = "ErrorLog.txt";

        /// <summary>
        /// Holds the value that follows the last switch needing one; it is the input for the
        /// encrypt, decrypt, license and request commands.
        /// </summary>
        private static string ourText;
        /// <summary>
        /// Stays null unless /f or /file supplies a name; WriteText then only prints to the
        /// console.
        /// </summary>
        private static string ourOutputFile;

        private static List<string> RegasmArguments = null;

        /// <summary>
        /// Production unless /env or /environment names another value.
        /// </summary>
        private static ProductEnvironment _environment = ProductEnvironment.Production;
        
        private static InstallConfig _config;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(
        [MarshalAs(UnmanagedType.LPTStr)] string path,
        [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath,
         int shortPathLength);

        /// <summary>
        /// Null until InitializeConfig runs; CreateConfigKey and SetConfigValue call it themselves
        /// before they open a key.
        /// </summary>
        internal static PreferencesXmlStore Store { get; set; }

        // ReSharper restore UnusedMember.Local
        // ReSharper restore InconsistentNaming

        private static void Main(string[] args) {
            try
            {

                // Parsing must come first because it sets _environment and may already have
                // changed configuration or registry data.
                CommandType theCommandType = ParseCommandLineArgs(args);

                // Built after parsing, so "/env qa" takes effect wherever it appears on the
                // command line.
                _config = new InstallConfig(_environment);

                string theReturnText = "";
                // Returning here skips both writes, so an error log the parser just wrote stays on
                // disk.
                if (theCommandType == CommandType.Unknown) {
                    return;
                }
                switch (theCommandType) {
                    case CommandType.Encrypt:
                        theReturnText = Minerex.West.DraftingAssistant.DataAccess.DraftingDataFactory.Encrypt(ourText);
                        break;
                    case CommandType.Decrypt:
                        theReturnText = Minerex.West.DraftingAssistant.DataAccess.DraftingDataFactory.StaticDecrypt(ourText);
                        break;
                    case CommandType.CreateDatabase:
                        DataAccess.DraftingDataFactory.CreateDuringInstall().CreateDatabase();
                        break;
                    case CommandType.GetClientMacAddress:
                        theReturnText = DataAccess.DraftingDataFactory.GetClientMacAddress();
                        break;
                    case CommandType.RunScripts:
                        DataAccess.DraftingDataFactory.CreateDuringInstall().UpdateRootFolderPath();
                        break;
                    case CommandType.RijndaelEncrypt:
                        theReturnText = DataAccess.DraftingDataFactory.Encrypt(ourText);
                        break;
                    case CommandType.GetProductsFromLicense:
                        // The license key comes from the /getproductlicensekey value, and the
                        // install flag is forced on before the lookup.
                        _config.LicenseKey = ourText;
                        _config.IsLitInstall = "True";
                        theReturnText = DataAccess.DraftingDataFactory.GetLicensedProducts(_config);
                        break;
                    case CommandType.TestKMServer:
                    case CommandType.TestKMServerSilently:
                        // A failed request is only printed. theReturnText stays "", so the output
                        // file is deleted and not rewritten, and the error log is still cleared.
                        try
                        {
                            IWelvoliaRequest wr =(IWelvoliaRequest)ServiceLocator.Create().LocateService("WestHttpWebRequest", null);
                            
                            theReturnText = wr.GetRequestString(ourText, false);
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex);
                        }

                        break;
                    case CommandType.DeleteRegKey:
                        DeleteDraftingAssistantHkcuKey();
                        break;
                    default:
                        break;

                }


                // With "/e abc /f out.txt", the encrypted text is printed and replaces out.txt.
                // The empty text on the next line then deletes any existing ErrorLog.txt and
                // writes nothing in its place.
                WriteText(ourOutputFile, theReturnText);
                WriteText(Program.ERROR_FILENAME, "");               
            } catch (Exception ex)
            {
                // Exceptions from parsing, from Enum.Parse of a bad environment name, and from the
                // command itself all end up here, replacing any earlier log.
                WriteText(Program.ERROR_FILENAME, ex.ToString());
            }
        }

        private static void AddOnePassRegistryKeysToCurrentUser(string username, string password)
        {
            DataAccess.DraftingDataFactory.SetOnePassUsernameInCurrentUserRegistry(username);
            DataAccess.DraftingDataFactory.SetOnePassPasswordInCurrentUserRegistry(password);
        }
        
        /// <summary>
        /// Prints non-empty text. If a file name is given, any existing file is deleted first, then
        /// the text is written only when it is non-empty, so empty text leaves no file rather than
        /// an empty one.
        /// </summary>
        private static void WriteText(string fileName, string text) {
            if (!string.IsNullOrEmpty(text)) {
                System.Console.WriteLine(text);
            }

            if (!string.IsNullOrEmpty(fileName)) {
                if (File.Exists(fileName)) {
                    File.Delete(fileName);
                }

                if (!string.IsNullOrEmpty(text)) {
                    System.IO.File.WriteAllText(fileName, text);
                }
            }
        }

        /// <summary>
        /// Walks the arguments left to right, lowercasing each switch. Switches that take a value
        /// advance index past it. A later command switch overrides an earlier one. Unrecognized
        /// tokens, including the values read by the on-the-spot switches, match no case and are
        /// skipped.
        /// </summary>
        private static CommandType ParseCommandLineArgs(string[] args) {
            CommandType theCommandType = CommandType.Unknown;
            bool foundError = false;
            int index = 0;
            while(index < args.Length) {
                switch (args[index++].ToLower()) {
                    case "/e":
                    case "/encrypt":
                        // The value check only makes sure another argument exists; it does not
                        // check that the argument is a value rather than a switch.
                        if (index != args.Length) {
                            theCommandType = CommandType.Encrypt;
                            ourText = args[index++];
                        } else {
                            foundError = true;
                        }
                        break;
                    case "/d":
                    case "/decrypt":
                        if (index != args.Length) {
                            theCommandType = CommandType.Decrypt;
                            ourText = args[index++];
                        } else {
                            foundError = true;
                        }
                        break;

                    case "/c":
                    case "/create":
                    case "/createdb":
                        theCommandType = CommandType.CreateDatabase;
                        break;
                    case "/g":
                    case "/gcma":
                    case "/getclientmacaddress":
                        theCommandType = CommandType.GetClientMacAddress;
                        break;
                    case "/r":
                    case "/rs":
                    case "runscripts":
                        theCommandType = CommandType.RunScripts;
                        break;
                    case "/s":
                    case "/scs":
                    case "setconnectionstring":
                        // The check counts the whole argument array, not what follows the switch.
                        // The switch must therefore be first, as in "/s a b c" (four items) or "/s
                        // a b c d" (five).
                        if (args.Length != 5 && args.Length != 4) {
                            foundError = true;
                        } else {
                            SetConnectionString(args);
                        }
                        break;
                    // The handlers for these four switches throw ArgumentException on a wrong
                    // argument count, and the exception propagates to Main's error log.
                    case "/setconfig":
                        SetConfigValue(args);
                        break;
                    case "/createkey":
                        CreateConfigKey(args);
                        break;
                    case "/initconfig":
                        InitializeConfig(args);
                        break;
                    case "/migrate":
                        MigrateRegToConfig(args);
                        break;
                    case "/f":
                    case "/file":
                        if (index != args.Length) {
                            ourOutputFile = args[index++];                            
                        } else {
                            foundError = true;
                        }
                        break;
                    case "/er":
                    case "/rijndael":
                        if (index != args.Length) {
                            theCommandType = CommandType.RijndaelEncrypt;
                            ourText = args[index++];
                        } else {
                            foundError = true;
                        }
                        break;
                    case "/h":
                        if (index != args.Length) 
                        {
                            theCommandType = CommandType.TestKMServer;
                            ourText = args[index++];
                        } else {
                            foundError = true;
                        }
                        break;
                    // Sets only the command type. With "/h url /silent" the URL from /h is kept,
                    // and Main handles both types the same way.
                    case "/silent":
                        theCommandType = CommandType.TestKMServerSilently;
                        break;
                    case "/deletekey":
                    case "/delkey":
                        // Requires at least one argument after the switch but does not consume it,
                        // so the loop scans that argument next.
                        if (index != args.Length)
                        {
                            theCommandType = CommandType.DeleteRegKey;
                        }
                        else
                        {
                            foundError = true;
                        }
                        break;
                    case "/addonepasscredentials":
                        // Reads fixed positions 1 and 2, so this switch has to be the first
                        // argument.
                        AddOnePassRegistryKeysToCurrentUser(args[1], args[2]);
                        break;
                    case "/getproductlicensekey":
                        if (index != args.Length)
                        {
                            theCommandType = CommandType.GetProductsFromLicense;
                            ourText = args[index++];                            
                        }
                        else
                        {
                            foundError = true;
                        }
                        break;
                    case "/env":
                    case "/environment":
                        if (index != args.Length)
                        {
                            // The match ignores case, so "dev" fails but "development" or "QA"
                            // succeed; an unknown name throws.
                            _environment = (ProductEnvironment)Enum.Parse(typeof (ProductEnvironment), args[index++],
                                true);
                        }
                        else
                        {
                            foundError = true;
                        }
                        break;                   
                }
            }
            // For "/e" with nothing after it, theCommandType is still Unknown, so the log reads
            // "Missing Dependent Parameter in Argument List.Unknown" with no space.
            if (foundError) {
                WriteText(Program.ERROR_FILENAME, "Missing Dependent Parameter in Argument List." + theCommandType.ToString());
                theCommandType = CommandType.Unknown;
            }
            return theCommandType;
        }

        /// <summary>
        /// Four items pass null as the last argument; five pass args[4].
        /// </summary>
        private static void SetConnectionString(string[] args) {
            if (args.Length == 4) {
                DataAccess.DraftingDataFactory.SetConnectionString(args[1], args[2], args[3], null);                
            } else {
                DataAccess.DraftingDataFactory.SetConnectionString(args[1], args[2], args[3], args[4]);                
            }           
        }

        /// <summary>
        /// Expects exactly switch, subkey, category, location. The category name is parsed
        /// case-sensitively, unlike the environment.
        /// </summary>
        private static void MigrateRegToConfig(string[] args)
        {
            if (args.Length != 4)
            {
                throw new ArgumentException("Missing Dependent Parameter in Argument List." + String.Join(" ", args));
            }

            var subkey = args[1];
            var scope = (PreferenceCategory) Enum.Parse(typeof (PreferenceCategory), args[2]);
            var location = args[3];
            var migrate = new Migrate(location);
            migrate.MoveRegToDefaultFileLocation(subkey, scope, true);
        }

        /// <summary>
        /// Expects switch, category, subkey and value name. The category parse is case-sensitive.
        /// </summary>
        private static void CreateConfigKey(string[] args) {
            if (args.Length != 4)
            {
                throw new ArgumentException("Missing Dependent Parameter in Argument List." + String.Join(" ", args));
            }
            //Initialize the config with the product folder name
            string[] array = { "/initconfig", "DraftingAssistant" };
            // The store is rebuilt on every call, replacing whatever Store held.
            InitializeConfig(array);

            var category = (PreferenceCategory)Enum.Parse(typeof(PreferenceCategory), args[1]);
            var subkey = args[2];
            var name = args[3];

            var key = Store.OpenStore(category, subkey);
            // The named value is written with null data.
            key.SetValue(name, null);
        }

        /// <summary>
        /// Expects switch, category, subkey, name, data and an encryption flag: six items in all.
        /// </summary>
        private static void SetConfigValue(string[] args)
        {
            if (args.Length != 6) {
                throw new ArgumentException("Missing Dependent Parameter in Argument List." + String.Join(" ", args));
            }
            //Initialize the config with the product folder name
            string[] array = { "/initconfig", "DraftingAssistant" };
            InitializeConfig(array);

            var category = (PreferenceCategory)Enum.Parse(typeof(PreferenceCategory), args[1]);
            var subkey = args[2];
            var name = args[3];
            var data = args[4];
            // Anything but the exact text "0" means encrypted, so "1", "false" or "no" all store
            // the value encrypted.
            var Encrypted = args[5] != "0";

            // For example, subkey "Paths" is opened as "Product_Settings/Paths".
            subkey = "Product_Settings/" + subkey;

            var key = Store.OpenStore(category, subkey);
            if (Encrypted)
            {
                key.SetEncryptedValue(name, data);
            }
            else
            {
                key.SetValue(name, data);
            }
        }

        /// <summary>
        /// Takes switch and product name. An empty name throws before Store is touched, and a valid
        /// one replaces Store with the matching XML store.
        /// </summary>
        private static void InitializeConfig(string[] args) {
            if (args.Length != 2) {
                throw new ArgumentException("Missing Dependent Parameter in Argument List." + String.Join(" ", args));
            }

            string productName = string.Empty;

            if (string.IsNullOrEmpty(args[1])) {
                throw new Exception("ProductName cannot be empty. Failed to Initialize the Configuration xml");
            } else {
                productName = args[1];
            }

            Store = (PreferencesXmlStore)PreferencesXmlStore.GetXmlStore(productName);
        }

        /// <summary>
        /// Removes six subtrees from the current user's hive, checking both the native and the
        /// Wow6432Node path for each. One try covers them all, so a failure stops the remaining
        /// deletions.
        /// </summary>
        public static void DeleteDraftingAssistantHkcuKey()
        {
            try
            {
                RegistryKey regKey = Registry.CurrentUser;
                DeleteWelvoliaSubKeyTree(regKey, "BriefTools");
                DeleteWelvoliaSubKeyTree(regKey, "CiteAdvisor");
                DeleteWelvoliaSubKeyTree(regKey, "CiteFinderTool");
                DeleteWelvoliaSubKeyTree(regKey, "Common");
                DeleteWelvoliaSubKeyTree(regKey, "DraftingAssistant");
                DeleteWelvoliaSubKeyTree(regKey, "WestCheck");
                regKey.Close();
            }
            catch (Exception ex)
            {
                // Only the message is kept, in a file in the current working directory.
                WriteText("TRDATempLogForTesting.txt", ex.Message);
            }
        }

        /// <summary>
        /// Checks that the key exists before deleting, because DeleteSubKeyTree with only a name
        /// throws when the subkey is missing.
        /// </summary>
        private static void DeleteWelvoliaSubKeyTree(RegistryKey rKey, string subKeyPath)
        {
            string subKeyRoot = @"Software\Minerex West\WELVOLIA\";
            RegistryKey subKeyChk = rKey.OpenSubKey(subKeyRoot + subKeyPath);

            if (subKeyChk != null)
            {
                // The check handle is closed before the tree is deleted.
                subKeyChk.Close();
                rKey.DeleteSubKeyTree(subKeyRoot + subKeyPath);
            }

            // The same subtree under the Wow6432Node path, which holds the 32-bit registry view on
            // 64-bit Windows.
            subKeyRoot = @"Software\Wow6432Node\Minerex West\WELVOLIA\";
            subKeyChk = rKey.OpenSubKey(subKeyRoot + subKeyPath);

            if (subKeyChk != null)
            {
                subKeyChk.Close();
                rKey.DeleteSubKeyTree(subKeyRoot + subKeyPath);
            }
        }

       
    }
}
