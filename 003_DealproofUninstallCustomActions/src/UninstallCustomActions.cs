/*
 * Copies three configuration files into the TEMP folder and removes one registry value when the
 * product is uninstalled through the installer framework, which finds the class by its
 * RunInstaller attribute. Uninstall first runs the base uninstall and then reads two optional
 * context parameters. "backupConfigXml" supplies the install root for BackupUserSettings, which is
 * called once per file. "deleteSvcRegEntry" triggers deleteServiceEntry. Each step writes its own
 * entry to the "Minerex West" event log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;

using System.Configuration.Install;

namespace DealproofUninstallCustomActions
{
    [System.ComponentModel.RunInstaller(true)]
    public class UninstallCustomActions : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public UninstallCustomActions()
        {
            InitializeComponent();
        }


        /// <summary>
        /// This method gets called by msi framework.
        /// </summary>
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            base.Uninstall(savedState);

            string sProfileDir;
            string sProfileFilename;

            EventLog myEventLog = new EventLog();
            myEventLog.Log = "Minerex West";
            myEventLog.Source = "Dealproof";
            myEventLog.WriteEntry("DP Uninstall handler", EventLogEntryType.Information);

            // Both steps run only when the installer passes the matching parameter, so a plain
            // uninstall changes nothing beyond the base uninstall.
            if (Context.Parameters.ContainsKey("backupConfigXml"))
            {
                string backupParams = (string)Context.Parameters["backupConfigXml"];
                // Split always returns at least one element, so index 0 exists even without a '|'.
                // Any later segments are ignored.
                string[] indecies = backupParams.Split('|');

                sProfileDir = @"Dealproof\bin\dealproof.config";
                sProfileFilename = @"\dq233466.mlr";
                // The source path is appended to the root, so the root needs a trailing backslash.
                // For example, "D:\Apps\" gives "D:\Apps\Dealproof\bin\dealproof.config".
                BackupUserSettings(indecies[0], sProfileDir, sProfileFilename);

                sProfileDir = @"Dealproof\data\DoNotFlagListGlobal.xml";
                sProfileFilename = @"\dnfl233466.mlr";
                BackupUserSettings(indecies[0], sProfileDir, sProfileFilename);

                sProfileDir = @"Dealproof\data\SuppressFlagsGlobal.xml";
                sProfileFilename = @"\sfg233466.mlr";
                BackupUserSettings(indecies[0], sProfileDir, sProfileFilename);

            }

            if (Context.Parameters.ContainsKey("deleteSvcRegEntry"))
            {
                deleteServiceEntry();
            }
        }

        public void deleteServiceEntry()
        {
            EventLog myEventLog = new EventLog();
            myEventLog.Log = "Minerex West";
            myEventLog.Source = "Dealproof";
            myEventLog.WriteEntry("DP Uninstall deleteServiceEntry", EventLogEntryType.Information);


            // The key is opened writable because DeleteValue needs write access. A missing key or
            // a missing value leaves the method with nothing to do.
            Microsoft.Win32.RegistryKey rk_twlic = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("software\\minerex west\\licensing\\dealproof", true);
            if (rk_twlic != null)
                if (rk_twlic.GetValue("serviceLocation") != null)
                    rk_twlic.DeleteValue("serviceLocation");
        }

        public void BackupUserSettings(string targetdir, string srcFilename, string destFilename)
        {
            string MyTargetDir = @"c:\program files\Minerex\West\";
            string sTempDir = string.Empty;
            EventLog myEventLog = new EventLog();
            myEventLog.Log = "Minerex West";
            myEventLog.Source = "Dealproof";
            myEventLog.WriteEntry("DP Uninstall:BackupConfigXml", EventLogEntryType.Information);

            try
            {
                // A null root falls back to the default path above.
                if (targetdir != null)
                {
                    MyTargetDir = targetdir;
                }

                MyTargetDir = MyTargetDir + srcFilename;
                // A missing source file is skipped silently, with no copy and no log entry.
                if (System.IO.File.Exists(MyTargetDir))
                {
                    sTempDir = Environment.GetEnvironmentVariable("TEMP");
                    if (string.IsNullOrEmpty(sTempDir))
                    {
                        throw new Exception("Environment variable TEMP not defined....");
                    }

                    // The destination name starts with a backslash, so TEMP "C:\Temp" gives
                    // "C:\Temp\dq233466.mlr".
                    sTempDir = sTempDir + destFilename;
                    myEventLog.WriteEntry("DP Uninstall: Copying " + MyTargetDir + " to " + sTempDir);
                    // The final true overwrites a backup left by an earlier uninstall.
                    System.IO.File.Copy(MyTargetDir, sTempDir, true);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged and not rethrown, so the remaining backups and the rest
                // of the uninstall still run.
                myEventLog.WriteEntry(ex.StackTrace.ToString(), EventLogEntryType.Information);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

    }
}
