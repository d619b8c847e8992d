/*
 * Drives the helper executable as a separate process, passing verbs as quoted arguments, and
 * checks what the helper leaves behind: the answer file named after /f, ErrorLog.txt in the test
 * folder, the preference store, the registry and the test database. Answer wraps Run, adding /f
 * and reading the file back, so a verb's result comes back as a string or null. The constructor
 * calls DraftingTestEnvironment.Prepare before each test, and some tests call it again after the
 * helper has changed stored settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Minerex.West.Welvolia.Configuration;
using Xunit;

namespace DraftingAssistant.Tests
{
    /// <summary>The install helper (030) run as the installer runs it: a process with verbs, answers in the /f file.</summary>
    public class InstallHelperTests
    {
        /// <summary>
        /// Working folder of every helper run; the answer file and ErrorLog.txt are looked up here.
        /// </summary>
        private static readonly string Dir = DraftingTestEnvironment.Dir;
        private static readonly string Exe = Path.Combine(DraftingTestEnvironment.TestDir, "Minerex.West.DraftingAssistant.InstallShield.exe");

        public InstallHelperTests() { DraftingTestEnvironment.Prepare(); }

        // Runs the helper in the test folder with an answer file (/f); returns what it wrote there (null when nothing).
        private static string Answer(params string[] args)
        {
            string answer = Path.Combine(Dir, "answer.txt");
            // Deleting first means a file left by an earlier call cannot be taken as this call's
            // answer.
            File.Delete(answer);
            // /f and its path go last, after the verb and its values.
            Run(args.Concat(new[] { "/f", answer }).ToArray());
            return File.Exists(answer) ? File.ReadAllText(answer) : null;
        }

        private static void Run(params string[] args)
        {
            // Each argument is wrapped in quotes so a value with a space, such as "some text",
            // reaches the helper as one argument; the exe path is quoted for the same reason.
            var start = new ProcessStartInfo("mono", "\"" + Exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
                { UseShellExecute = false, WorkingDirectory = Dir, RedirectStandardOutput = true };
            using (Process p = Process.Start(start))
            {
                // Standard output is drained before WaitForExit; redirected and unread, a full
                // pipe buffer could block the helper and leave the wait hanging.
                p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
        }

        [Fact]
        public void EncryptedTextDecryptsBack()
        {
            // /e answers the encrypted form of its value; it must differ from the input, and /d
            // must turn it back.
            string secret = Answer("/e", "some text");
            Assert.NotEqual("some text", secret);
            Assert.Equal("some text", Answer("/d", secret));
            // The output of /er is also accepted by /d and gives back the input.
            Assert.Equal("other", Answer("/d", Answer("/er", "other")));
        }

        [Fact]
        public void CreateDbBuildsTheSchemaAndInitialFolders()
        {
            Run("/c");
            // Asserting null on the log text rather than on File.Exists makes a failure show what
            // the helper logged.
            Assert.Null(File.Exists(Path.Combine(Dir, "ErrorLog.txt")) ? File.ReadAllText(Path.Combine(Dir, "ErrorLog.txt")) : null);
            // /r rewrites the stored root folder path with the DocAccess of now.
            var key = PreferencesXmlStore.GetXmlStore("DraftingAssistant").OpenProductKey(PreferenceCategory.Personal, "Product_Settings/DraftingAssistant");
            // The trailing separator is part of the value compared below, since the folder row
            // must hold exactly what DocAccess held.
            string moved = Path.Combine(Dir, "moved") + Path.DirectorySeparatorChar;
            key.SetValue("DocAccess", moved);
            Run("/r");
            Assert.Null(File.Exists(Path.Combine(Dir, "ErrorLog.txt")) ? File.ReadAllText(Path.Combine(Dir, "ErrorLog.txt")) : null);
            // Reads the database the helper built, through the SQL Compact connection with the
            // test connection string.
            var co = new Minerex.West.DataAccess.WestConnectionFactory().GetConnectionObject(Minerex.West.DataAccess.WestDatabaseType.SQLCompact, DraftingTestEnvironment.Cs);
            using (var folders = co.GetDataTable(Minerex.West.DataAccess.Sql.DASqlCommands.SelectTopThreeFoldersCmd.Key))
            {
                // The Templates row shows /c created its initial folders; the row with FolderType
                // 0 is the one /r rewrote to the moved path.
                Assert.Contains(folders.Rows.Cast<System.Data.DataRow>(), r => (string)r["FolderName"] == "Templates");
                Assert.Equal(moved, folders.Rows.Cast<System.Data.DataRow>().Single(r => (int)r["FolderType"] == 0)["Path"]);
            }
            // After Prepare, running /r again rewrites the root folder path from the DocAccess
            // value then present, so the moved path is not left in the database.
            DraftingTestEnvironment.Prepare();
            Run("/r");
        }

        [Fact]
        public void SqlServerPasswordWithASemicolonReachesTheConnection()
        {
            // /s stores user, password and server; the password holds a semicolon, the separator
            // between connection string entries.
            Run("/s", "sa", "pa;ss", "127.0.0.1");
            // With LocalDBType set to 2, /c uses the server settings stored by /s, as the
            // SqlException checked below shows.
            PreferencesXmlStore.GetXmlStore("DraftingAssistant").OpenProductKey(PreferenceCategory.Personal, "Product_Settings/DraftingAssistant").SetValue("LocalDBType", "2");
            // The log is deleted so what it holds afterwards comes from this /c run.
            File.Delete(Path.Combine(Dir, "ErrorLog.txt"));
            Run("/c"); // no SQL Server here: the connection fails, not the connection string
            // Resetting before the assertion means the reset happens even when the assertion
            // throws.
            DraftingTestEnvironment.Prepare();
            Assert.StartsWith("System.Data.SqlClient.SqlException", File.ReadAllText(Path.Combine(Dir, "ErrorLog.txt")));
        }

        [Fact]
        public void ConfigVerbsLandInThePreferenceStore()
        {
            // /setconfig takes category, product, value name, value and then 0; the value lands
            // under Product_Settings/DraftingAssistant of that category.
            Run("/setconfig", "Machine", "DraftingAssistant", "AutoRefresh", "true", "0");
            Run("/createkey", "Personal", "Product_Settings/DraftingAssistant", "Marker");
            var store = PreferencesXmlStore.GetXmlStore("DraftingAssistant");
            Assert.Equal("true", store.OpenProductKey(PreferenceCategory.Machine, "Product_Settings/DraftingAssistant").GetValue("AutoRefresh"));
            // Config reads the Machine value when nothing else is set; a value assigned on the
            // object then wins over it.
            Assert.Equal("true", new Minerex.West.DraftingAssistant.Utilities.Config().AutoRefresh);
            var config = new Minerex.West.DraftingAssistant.Utilities.Config { AutoRefresh = "false" }; // the user's own value
            Assert.Equal("false", config.AutoRefresh);
            Assert.Contains("Marker", store.OpenProductKey(PreferenceCategory.Personal, "Product_Settings/DraftingAssistant").GetValueNames());
            // The registry path given to /migrate stops at the parent of this product key, whose
            // value must appear in the Personal store.
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Minerex West\WELVOLIA\DraftingAssistant")) key.SetValue("Legacy", "v1");
            Run("/migrate", "DraftingAssistant", "Personal", @"Software\Minerex West\WELVOLIA");
            Assert.Equal("v1", store.OpenProductKey(PreferenceCategory.Personal, "Product_Settings/DraftingAssistant").GetValue("Legacy"));
        }

        [Fact]
        public void TwoProgramsSavingTheStoreAtOnceKeepItsValues()
        {
            var key = PreferencesXmlStore.GetXmlStore("DraftingAssistant").OpenProductKey(PreferenceCategory.Personal, "Product_Settings/DraftingAssistant");
            // Another task runs the helper ten times, each saving the store with /setconfig, while
            // this thread keeps saving UserID until that task ends.
            var other = System.Threading.Tasks.Task.Run(() => { for (int i = 0; i < 10; i++) Run("/setconfig", "Personal", "DraftingAssistant/Preferences", "CUFrequency", "1", "0"); });
            for (int i = 0; !other.IsCompleted; i++) key.SetValue("UserID", "user" + i);
            other.Wait();
            // Neither writer touches DocAccess, so finding the prepared folder still there shows
            // no concurrent save dropped the rest of the store.
            Assert.Equal(Dir + Path.DirectorySeparatorChar, key.GetValue("DocAccess"));
        }

        [Fact]
        public void MachineVerbsAnswer()
        {
            // /g answers one or more two-digit uppercase hex groups, each optionally followed by a
            // dash.
            Assert.Matches("^([0-9A-F]{2}-?)+$", Answer("/g"));
            // The test service URL becomes the validation endpoint by swapping its path; the
            // answer is JSON with isValid false.
            Assert.Contains("\"isValid\":false", Answer("/h", DraftingTestEnvironment.Url.Replace("/draftingservices/v1", "/validatelicensekey/v2/validation")));
            Run("/addonepasscredentials", "someone", "secret");
            // The user name given to /addonepasscredentials is read back through WsfConfig.
            Assert.Equal("someone", new WsfConfig().OnePassUserName);
            const string key = @"Software\Minerex West\WELVOLIA\DraftingAssistant";
            // The key is created first so /delkey has something to remove; OpenSubKey returns null
            // once it is gone.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key).Close();
            Run("/delkey", "DraftingAssistant");
            Assert.Null(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key));
        }

        [Fact]
        public void LicenceKeyIsRefusedInEveryEnvironment()
        {
            Assert.Equal("INVALID_KEY", Answer("/getproductlicensekey", "ABCD-1234"));
        }

        [Fact]
        public void VerbWithoutItsValueWritesNothing()
        {
            File.Delete(Path.Combine(Dir, "answer.txt"));
            // /e without its value and without /f.
            Run("/e");
            Assert.False(File.Exists(Path.Combine(Dir, "answer.txt")));
            // Instead of an answer, the helper logs the missing value.
            Assert.StartsWith("Missing Dependent Parameter", File.ReadAllText(Path.Combine(Dir, "ErrorLog.txt")));
        }
    }
}
