/*
 * Runs the installer and uninstaller custom-action assemblies through InstallHost against a
 * private copy of the "tree" folder from the test output directory, then checks the files and
 * registry values each step leaves behind. The constructor builds a fresh work directory and
 * points TEMP and windir into it, so backups and Windows-folder writes stay inside it. Each test
 * passes "/name=value" parameters to a "commit" or "uninstall" step, with multi-part values split
 * by "|". Registry values are not confined to the work directory, so each test first sets the
 * values its steps read.
 */
using System;
using System.IO;
using System.Reflection;
using AnalyzerServiceInstallCustomAction;
using DealproofUninstallCustomActions;
using Minerex.West.Common.Utilities;
using Minerex.West.Dealproof.Install;
using Microsoft.Win32;
using Xunit;

namespace Installers.Tests
{
    // Runs the custom actions through the example host on a copy of the shipped install tree.
    public class InstallerTests
    {
        /// <summary>
        /// Registry path that the custom actions read and write, for "install location" and
        /// "serviceLocation".
        /// </summary>
        const string LicensingKey = @"HKEY_LOCAL_MACHINE\software\minerex west\licensing\dealproof";
        readonly string root, temp;

        public InstallerTests()
        {
            string work = Path.Combine(Path.GetTempPath(), "Installers.Tests", Guid.NewGuid().ToString("N"));
            // The trailing "/" lets the tests build paths as root + "Dealproof", and the same
            // string is passed as the install root in step parameters.
            root = Path.Combine(work, "tree") + "/";
            temp = Path.Combine(work, "temp");
            Directory.CreateDirectory(temp);
            // xUnit creates a new instance for every test, so each test gets an untouched copy;
            // the Guid folder means File.Copy never meets an existing file.
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tree"), root);
            // Backup files from uninstall land here, which lets the tests check or count them.
            Environment.SetEnvironmentVariable("TEMP", temp);
            // Points the Windows directory into the tree; the exease.ini assertion in
            // DealproofCommit_EachStepChangesTheTree reads it back from root + "Windows".
            Environment.SetEnvironmentVariable("windir", root + "Windows");
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>
        /// The type only selects the assembly to load; the step name picks the custom-action phase.
        /// </summary>
        static void Run(Type installer, string step, params string[] parameters) =>
            InstallHost.Program.Run(installer.Assembly, step, parameters);

        string Read(string relative) => File.ReadAllText(Path.Combine(root, relative));

        [Fact]
        public void Commit_AppConfigUpdate_FillsTargetDirAndPort_ThenServiceStartFailsHere()
        {
            // There is no service manager under Mono: the code's own ServiceController throws after the rewrite.
            Assert.ThrowsAny<Exception>(() => Run(typeof(InstallCustomAction), "commit", "/appConfigUpdate=" + root + "|AnalyzerService|*.config|8123"));
            string config = Read("AnalyzerService/AnalyzerService.exe.config");
            // The rewrite must land before the exception, since the assertions read the file after
            // the throw.
            Assert.Contains("value=\"" + root + "jargon\"", config);
            Assert.Contains("port=\"8123\"", config);
        }

        [Fact]
        public void Commit_UpdDPPortNumber_SetsAnalyzerPortAndCitrixFlag()
        {
            Registry.SetValue(LicensingKey, "install location", root + "Dealproof");
            Run(typeof(InstallCustomAction), "commit", "/updDPPortNumber=8124");
            string config = Read("Dealproof/bin/dealproof.config");
            Assert.Contains("tcp://localhost:8124/AnalyzerFactory", config);
            Assert.Contains("<add key=\"isCitrixEnvironment\" value=\"y\"/>", config);
        }

        [Fact]
        public void Commit_PortUpdates_ChangeOnlyThePort()
        {
            // Decoys check that only port settings change: port="8080" stays, and "187470" and
            // "87440" contain 8747 and 8744 as plain digits and must not be touched.
            string service = "<channel ref=\"tcp\" port=\"8747\" secure=\"false\" name=\"AnalyzerPort\" priority=\"2\" /><channel ref=\"http\" port=\"8080\" />\n<add key=\"maxMessageSize\" value=\"187470\" />\n<client url=\"tcp://localhost:8747/AnalyzerFactory\" />\n";
            string dealproof = "<add key=\"AnalyzerFactory\" value=\"tcp://localhost:8744/AnalyzerFactory\"/><add key=\"AnalyzerFactoryStatus\" value=\"tcp://localhost:8744/AnalyzerFactoryStatus\"/><add key=\"AnalyzerFactoryUri\" value=\"/AnalyzerFactory\"/>\n<add key=\"RequestTimeout\" value=\"87440\"/>\n";
            File.WriteAllText(Path.Combine(root, "AnalyzerService/AnalyzerService.exe.config"), service);
            File.WriteAllText(Path.Combine(root, "Dealproof/bin/dealproof.config"), dealproof);
            Registry.SetValue(LicensingKey, "install location", root + "Dealproof");
            // The service start still throws here, but the config rewrite before it is what this
            // test checks.
            Assert.ThrowsAny<Exception>(() => Run(typeof(InstallCustomAction), "commit", "/appConfigUpdate=" + root + "|AnalyzerService|*.config|8749"));
            Run(typeof(InstallCustomAction), "commit", "/updDPPortNumber=8746");
            // The expected text swaps only the quoted port attribute and the ":8747/" URL port, so
            // any other change makes the exact comparison fail.
            Assert.Equal(service.Replace("port=\"8747\"", "port=\"8749\"").Replace(":8747/", ":8749/"), Read("AnalyzerService/AnalyzerService.exe.config"));
            Assert.Equal(dealproof.Replace(":8744/", ":8746/"), Read("Dealproof/bin/dealproof.config"));
        }

        [Fact]
        public void Uninstall_BacksUpConfigAndListsAndRemovesServiceEntry()
        {
            Registry.SetValue(LicensingKey, "serviceLocation", "Y");
            // Both parameters run in one uninstall pass: the backup reads from the tree and writes
            // into TEMP, and deleteSvcRegEntry removes the value set above.
            Run(typeof(UninstallCustomActions), "uninstall", "/backupConfigXml=" + root, "/deleteSvcRegEntry=1");
            Assert.Equal(Read("Dealproof/bin/dealproof.config"), File.ReadAllText(Path.Combine(temp, "dq233466.mlr")));
            Assert.True(File.Exists(Path.Combine(temp, "dnfl233466.mlr")));
            Assert.True(File.Exists(Path.Combine(temp, "sfg233466.mlr")));
            // GetValue returns the given default, null, once the value is gone.
            Assert.Null(Registry.GetValue(LicensingKey, "serviceLocation", null));
        }

        [Fact]
        public void AbsentParameterOrEmptyLocation_SkipsTheStep()
        {
            string before = Read("Dealproof/bin/dealproof.config");
            Registry.SetValue(LicensingKey, "install location", root + "Dealproof");
            // No parameters, an empty value, and an uninstall without parameters must each do
            // nothing.
            Run(typeof(InstallCustomAction), "commit");
            Run(typeof(InstallCustomAction), "commit", "/updDPPortNumber=");
            Run(typeof(UninstallCustomActions), "uninstall");
            Assert.Equal(before, Read("Dealproof/bin/dealproof.config"));
            // Proves the uninstall without backupConfigXml wrote no backup into TEMP.
            Assert.Empty(Directory.GetFiles(temp));
        }
    
        [Fact]
        public void DealproofCommit_EachStepChangesTheTree()
        {
            const string WebKey = @"HKEY_LOCAL_MACHINE\software\minerex west\WELVOLIA\dealproof";
            Registry.SetValue(WebKey, "install web location", "old");
            Registry.SetValue(LicensingKey, "serviceLocation", "N");
            // All steps run in one commit call; each assertion below checks the effect of one
            // parameter.
            Run(typeof(InstallerHelper), "commit",
                "/configUpdate=" + root + "|Dealproof/bin|*.config",
                "/featureUpdate=" + root + "|" + root + "Dealproof/features/dealproof.feature.xml",
                "/iniUpdate=" + root + "|Dealproof/bin|*.ini|1",
                "/insertServiceEntry=1", "/modifyWebAddress=DEALPROOF_QA",
                "/updUsageTrackingInfo=" + root + "|Dealproof/bin|*.config|DP_STANDALONE_QA||secret",
                "/replaceDisableLinks=" + root + "|Dealproof/bin|*.config|t|no",
                "/featureLocalUrlUpdate=" + root + "|" + root + "Dealproof/features/dealproof.feature.xml");

            string config = Read("Dealproof/bin/dealproof.config");
            Assert.Contains("value=\"" + root + "data\"", config);
            Assert.Contains("https://servicesqa.example/V1/DealproofUsageCounters", config);
            Assert.Contains("value=\"DP_STANDALONE_QA\"", config);
            // The expected text is built with the same Utility.EncryptString call, so it passes
            // only if that call returns the same output each time.
            Assert.Contains("value=\"" + Utility.EncryptString("secret") + "\"", config);
            // The "t|no" arguments of replaceDisableLinks are expected to come out as "true" and
            // "false".
            Assert.Contains("key=\"disableVelrovexLinks\" value=\"true\"", config);
            Assert.Contains("key=\"disableKeyCiteLinks\" value=\"false\"", config);
            string feature = Read("Dealproof/features/dealproof.feature.xml");
            Assert.Contains("path=\"" + root + "Dealproof\"", feature);
            Assert.Contains("<localUrl>" + root + "Dealproof\\html\\dealproof.html</localUrl>", feature);
            Assert.Contains("installDir=" + root, Read("Dealproof/bin/dealprf.ini"));
            Assert.Contains("[Citrix]", Read("Dealproof/bin/dealprf.ini"));
            Assert.Contains("dealproof=" + root + "Dealproof", Read("Windows/exease.ini"));
            // insertServiceEntry=1 turns the "N" set above into "Y".
            Assert.Equal("Y", Registry.GetValue(LicensingKey, "serviceLocation", null));
            Assert.Equal("http://localhost/Dealproof/html/dealproofqa.html", Registry.GetValue(WebKey, "install web location", null));
        }

        [Fact]
        public void UninstallBackup_IsRestoredByMergeConfigXml()
        {
            // Gives the backup a known content to restore later.
            File.WriteAllText(Path.Combine(root, "Dealproof/data/SuppressFlagsGlobal.xml"), "<SuppressFlags><flag/></SuppressFlags>");
            Run(typeof(UninstallCustomActions), "uninstall", "/backupConfigXml=" + root);
            // Overwrites the file so the assertion can only pass if mergeConfigXml copies the
            // backup back.
            File.WriteAllText(Path.Combine(root, "Dealproof/data/SuppressFlagsGlobal.xml"), "<SuppressFlags/>");
            Run(typeof(InstallerHelper), "commit", "/mergeConfigXml=" + root);
            Assert.Equal("<SuppressFlags><flag/></SuppressFlags>", Read("Dealproof/data/SuppressFlagsGlobal.xml"));
        }
    }
}
