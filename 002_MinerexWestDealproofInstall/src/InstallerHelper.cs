using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using Microsoft.Win32;
using Minerex.West.Common.Utilities;


namespace Minerex.West.Dealproof.Install
{
    [RunInstaller(true)]
    public class InstallerHelper : Installer
    {

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

        }

        public override void Commit(IDictionary stateSaver) {
            base.Commit(stateSaver);

            #region (1)createGlobalEventlog - Experimental
            // Context.Parameters is a StringDictionary, so keys such as "eventLog" match whatever
            // their case. This step runs before the others that write to the "Minerex West" log.
            if (this.Context.Parameters.ContainsKey("eventLog")) {
                // Expects "logName|sourceName|sizeInKB". Fewer parts throw
                // IndexOutOfRangeException and a non-numeric size throws FormatException; either
                // ends Commit before any later step.
                string[] strArr = Context.Parameters["eventLog"].Split('|');
                string errMsg = "";
                // The return code and errMsg are not looked at, so a failed create does not stop
                // the steps below.
                CreateEventLog(strArr[0], strArr[1], Convert.ToInt32(strArr[2]), out errMsg);
            }
            #endregion

            #region (2)SetInstallationPath(sp|targetDir) + (3)ReplacePlaceholderContents(iecontent|installdir|configFilepath)
            if (this.Context.Parameters.ContainsKey("configUpdate"))
            {
                string[] strArr = Context.Parameters["configUpdate"].Split('|');
                
                // The two parts are joined with no separator, so the first must end in a
                // backslash. For example, "C:\Apps\" + "Dealproof\bin" gives
                // "C:\Apps\Dealproof\bin", which is then searched with the pattern in the third
                // part.
                DirectoryInfo dir = new DirectoryInfo(strArr[0] + strArr[1]);
                FileInfo[] files = dir.GetFiles(strArr[2]);
                foreach (FileInfo file in files)
                {
                    ReplacePlaceholdersInFile(file.FullName, strArr[0]);
                }
            }
            #endregion

            
            if (this.Context.Parameters.ContainsKey("featureUpdate"))
            {
                string[] strArr2 = Context.Parameters["featureUpdate"].Split('|');
                // Here the first part is the install root and the second is the file to rewrite.
                // "Dealproof" is appended to the root, so [TARGETDIR] becomes e.g.
                // "C:\Apps\Dealproof" with no trailing backslash.
                ReplacePlaceholdersInFile(strArr2[1], strArr2[0] + "Dealproof");
            }

            #region (4)replacePlaceholdersInIni(existingFile|targetdir|citrixFlag)
            if (this.Context.Parameters.ContainsKey("iniUpdate"))
            {
                string[] strArr = Context.Parameters["iniUpdate"].Split('|');

                DirectoryInfo dir = new DirectoryInfo(strArr[0] + strArr[1]);
                FileInfo[] files = dir.GetFiles(strArr[2]);
                string citrixFlag = strArr[3];

                string strSysWin = System.Environment.GetEnvironmentVariable("windir");
                
                foreach (FileInfo file in files)
                {
                    ReplacePlaceholdersInIniFile(file.FullName, strArr[0], citrixFlag);
                }
                // windir has no trailing separator, hence the leading backslash.
                strSysWin = strSysWin + "\\exease.ini";
                // %windir%\exease.ini also gets [INSTALLDIR] filled in. The empty flag keeps a
                // [Citrix] section off this file.
                ReplacePlaceholdersInIniFile(strSysWin, strArr[0], "");

            }
            #endregion
            #region (5)replacePlaceholdersInIni
            // Only the first part, the install root, is read, and only exease.ini is touched.
            if (this.Context.Parameters.ContainsKey("aciUpdate"))
            {
               string[] strArr = Context.Parameters["aciUpdate"].Split('|');
               string strSysWin = System.Environment.GetEnvironmentVariable("windir");
               strSysWin = strSysWin + "\\exease.ini";
               ReplacePlaceholdersInIniFile(strSysWin, strArr[0], "");
               
            }

            #endregion
        
            #region (6)registerEngines
            
            if (this.Context.Parameters.ContainsKey("registerEngines"))
            {
                string[] strArr = Context.Parameters["registerEngines"].Split('|');

                string strDirPath = strArr[0] + strArr[1];
                DirectoryInfo dir = new DirectoryInfo(strDirPath);
                FileInfo[] files = dir.GetFiles(strArr[2]); 

                foreach (FileInfo file in files)
                {
                    // The directory holding the executables becomes each one's working directory
                    // during registration.
                    RegisterComEngine(strDirPath, file.FullName);
                }
            }

            #endregion

            #region (7)restore saved flag lists
            
            if (this.Context.Parameters.ContainsKey("mergeConfigXml"))
            {
                string oldConfigFileName = "\\dq233466.mlr";
                string configFileName = "Dealproof\\bin\\dealproof.config";

                string[] strArr = Context.Parameters["mergeConfigXml"].Split('|');

                oldConfigFileName = "\\dnfl233466.mlr";
                configFileName = "Dealproof\\data\\DoNotFlagListGlobal.xml";
                // Each saved list is looked for as %TEMP% plus the first name and copied over the
                // installed file at the install root plus the second name.
                mergeDoNotFlagListXML(strArr[0], oldConfigFileName, configFileName);

                oldConfigFileName = "\\sfg233466.mlr";
                configFileName = "Dealproof\\data\\SuppressFlagsGlobal.xml";
                mergeDoNotFlagListXML(strArr[0], oldConfigFileName, configFileName); 


            }
            
            #endregion
            
            #region (8)insert registry entry for ServiceLocation
            if (this.Context.Parameters.ContainsKey("insertServiceEntry"))
            {
                insertServiceEntry();
            }

            if (this.Context.Parameters.ContainsKey("modifyWebAddress")) {
                string[] strArr = Context.Parameters["modifyWebAddress"].Split(new[] { '|' });
                EventLog eventlog = new EventLog();
                eventlog.Log = "Minerex West";
                eventlog.Source = "Dealproof";
                eventlog.WriteEntry("DP Install:modifyWebAddress: input = " + strArr[0], EventLogEntryType.Information);
                modifyWebAddress(strArr[0]);
            }

            if (this.Context.Parameters.ContainsKey("updUsageTrackingInfo"))
            {
                string strSqlConnStr = string.Empty;
                string strExeVersion = string.Empty;
                string[] strArr = Context.Parameters["updUsageTrackingInfo"].Split('|');

                DirectoryInfo dir = new DirectoryInfo(strArr[0] + strArr[1]);
                FileInfo[] files = dir.GetFiles(strArr[2]);

                strExeVersion = strArr[3];

                //for the standalone version the password falls back to the next parameter when empty
                strSqlConnStr = strArr[4];

                // Matches "standalone" anywhere and in any case, whereas updUsageTrackingURL only
                // recognises the exact version names in its switch.
                if (strExeVersion.ToUpper().Contains("STANDALONE")) {
                    if (strSqlConnStr == "" || strSqlConnStr == string.Empty) {
                        strSqlConnStr = strArr[5];
                    }
                }

                foreach (FileInfo file in files)
                {
                    // Every matched file gets the same version and password.
                    updUsageTrackingURL(file.FullName, strExeVersion, strSqlConnStr);
                }
            }

            if (this.Context.Parameters.ContainsKey("replaceDisableLinks"))
            {
                string disableVELROVEXLinks = "false";
                string disableKeyCiteLinks = "false";
                string[] strArr = Context.Parameters["replaceDisableLinks"].Split('|');

                DirectoryInfo dir = new DirectoryInfo(strArr[0] + strArr[1]);
                FileInfo[] files = dir.GetFiles(strArr[2]);

                // Only "true" or "t", in any case, turn a flag on. Any other value, empty
                // included, writes the lowercase "false".
                if (strArr[3].ToUpper() == "TRUE" || strArr[3].ToUpper() == "T")
                {
                    disableVELROVEXLinks = "true";
                }

                if (strArr[4].ToUpper() == "TRUE" || strArr[4].ToUpper() == "T")
                {
                    disableKeyCiteLinks = "true";
                }

                foreach (FileInfo file in files)
                {
                    replaceDisableLinks(file.FullName, disableVELROVEXLinks, disableKeyCiteLinks);
                }
            }

            #endregion

            #region (9)LocalUrlModification - replace the localUrl tags
            if (this.Context.Parameters.ContainsKey("featureLocalUrlUpdate"))
            {
                string[] strArr = Context.Parameters["featureLocalUrlUpdate"].Split('|');
                EventLog eventlog = new EventLog();
                eventlog.Log = "Minerex West";
                eventlog.Source = "Dealproof";
                eventlog.WriteEntry("DP Install:featureLocalUrlUpdate: input = " + strArr[0] + "/" + strArr[1], EventLogEntryType.Information);
                // strArr[1] is the file rewritten. The text put between the localUrl tags is the
                // install root plus "Dealproof\html\dealproof.html".
                ReplaceLocalUrlInFile(strArr[1], strArr[0] + "Dealproof\\html\\dealproof.html");
            }
            #endregion

        }

        public void insertServiceEntry() {
            EventLog eventlog = new EventLog();
            eventlog.Log = "Minerex West";
            eventlog.Source = "Dealproof";
            eventlog.WriteEntry("DP Install:insertServiceEntry", EventLogEntryType.Information);
            // Opening HKLM for writing needs administrative rights.
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey("software\\minerex west\\licensing\\dealproof", true);

            if (regKey != null) {
                // Either way the value becomes "Y". The key itself is never created; when it is
                // missing, that is only logged.
                if (regKey.GetValue("serviceLocation") != null) {
                    regKey.SetValue("serviceLocation", "Y");
                } else {
                    regKey.SetValue("serviceLocation", "Y");
                }
                return;
            } else {
                eventlog.WriteEntry("DP Install:insertServiceEntry - Unable to insert in registry", EventLogEntryType.Information);
            }
        }

        public void modifyWebAddress(string exeVersion) {
            string deploymentUrl = "http://localhost/Dealproof/html/dealproofprod.html";
            EventLog eventlog = new EventLog();
            eventlog.Log = "Minerex West";
            eventlog.Source = "Dealproof";
            eventlog.WriteEntry("DP Install:modifyWebAddress", EventLogEntryType.Information);
            // Exact, case-sensitive match. An unknown version logs an entry and keeps the prod
            // page set above.
            switch (exeVersion) {
                case "DEALPROOF_PROD":
                    deploymentUrl = "http://localhost/Dealproof/html/dealproofprod.html";
                    break;
                case "DEALPROOF_QA":
                    deploymentUrl = "http://localhost/Dealproof/html/dealproofqa.html";
                    break;
                case "DEALPROOF_DEV":
                    deploymentUrl = "http://localhost/Dealproof/html/dealproofdev.html";
                    break;
                default: 
                    eventlog.WriteEntry("DP Install:modifyWebAddress - Unknown DP Exe Version received", EventLogEntryType.Information);
                    break;
            }
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey("software\\minerex west\\WELVOLIA\\dealproof", true);

            if (regKey != null) {
                try {
                    // The value is only updated when it already exists; it is never created.
                    if (regKey.GetValue("install web location") != null) {
                        regKey.SetValue("install web location", deploymentUrl);
                    }
                } catch (Exception e) {
                    eventlog.WriteEntry("DP Install:modifyWebAddress - cannot insert entry in registry: " + e, EventLogEntryType.Information);
                }
            } else {
                eventlog.WriteEntry("DP Install:modifyWebAddress - entry does not exist in registry", EventLogEntryType.Information);
            }
        }
        #region 1) createGlobalEventlog - Experimental
        public int CreateEventLog(string logName, string sourceName, int kbSize, out string errMsg)
        {
            errMsg = "";

            // Return codes are 0 for success, -2 for empty names or a source bound to another log,
            // and -1 for any exception.
            if (sourceName == null || logName == null || sourceName == string.Empty || logName == string.Empty)
            {
                errMsg = string.Format("Source name or Log name cannot be null or empty.");
                return -2;
            }

            try
            {
                // When both exist, only the size and overflow policy are reset; the source's
                // current log is not checked here.
                if (System.Diagnostics.EventLog.Exists(logName) && System.Diagnostics.EventLog.SourceExists(sourceName))
                {
                    System.Diagnostics.EventLog logEvent = new System.Diagnostics.EventLog(logName);
                    // The framework accepts only 64 to 4194240 KB in steps of 64. Other sizes
                    // throw, which returns -1.
                    logEvent.MaximumKilobytes = kbSize;
                    // The days argument is ignored for OverwriteAsNeeded, so 0 is enough.
                    logEvent.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0);
                    return 0;
                }
                else if (!System.Diagnostics.EventLog.Exists(logName) && System.Diagnostics.EventLog.SourceExists(sourceName))
                {
                    // The source already belongs to some other log, and a source can be registered
                    // to one log only.
                    string registeredLog = System.Diagnostics.EventLog.LogNameFromSourceName(sourceName, ".");
                    errMsg = errMsg = string.Format("Source: '{0}' is already registered to Eventlog: '{1}'", sourceName, registeredLog);
                    return -2;
                }

                // Reached when neither exists, or when the log exists without this source.
                System.Diagnostics.EventLog.CreateEventSource(sourceName, logName);

                System.Diagnostics.EventLog log = new System.Diagnostics.EventLog(logName);
                log.MaximumKilobytes = kbSize;
                log.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0);
                return 0;
            }
            catch (Exception e)
            {
                errMsg = string.Format("Error occurred while creating Eventlog - Source='{0}' and Eventlog='{1}'. '{2}'", sourceName, logName, e.Message);
                return -1;
            }
        }
        #endregion

        #region (2) SetInstallationPath(sp|targetDir) + (3)ReplacePlaceholderContents(iecontent|installdir|configFilepath)
        public void ReplacePlaceholdersInFile(string filePath, string targetDir)
        {
            // Used only when targetDir is null. An empty string replaces the placeholder with
            // nothing.
            string dir = @"c:\program files\Minerex\West\";
            if (targetDir != null)
            {
                dir = targetDir;
            }

            // Read the source file into a string
            StreamReader tr = File.OpenText(filePath);
            string text = tr.ReadToEnd();
            tr.Close();

            // CreateText truncates the file at once, so the whole text must already be read and
            // the reader closed above. From here until the write below, the file on disk is empty.
            StreamWriter writer = File.CreateText(filePath);

            //TARGETDIR REPLACE
            if (text.Contains("[TARGETDIR]"))
            {
                // Every [TARGETDIR] is replaced verbatim; no separator is added or removed.
                text = text.Replace("[TARGETDIR]", dir);
            }

            writer.Write(text);
            writer.Close();
        }
        #endregion

        #region (4)replacePlaceholdersInIni(existingFile|targetdir|citrixFlag)
        public void ReplacePlaceholdersInIniFile(string filePath, string targetDir, string citrixFlag)
        {
            string dir = @"c:\program files\Minerex\West\";
            if (targetDir != null)
            {
                dir = targetDir;
            }


            // Read the source file into a string
            StreamReader tr = File.OpenText(filePath);
            string text = tr.ReadToEnd();
            tr.Close();

            StreamWriter writer = File.CreateText(filePath);

            // Now look for the token to replace.
            if (text.Contains("[INSTALLDIR]"))
            {
                text = text.Replace("[INSTALLDIR]", dir);
            }

            // The section is appended at the end, not merged with any [Citrix] section already in
            // the file. "1" writes enabled=true, and any other non-empty value writes
            // enabled=false.
            if(citrixFlag != string.Empty && citrixFlag != "")
            {
                if (citrixFlag == "1")
                {
                    text = text + Environment.NewLine + "[Citrix]" + Environment.NewLine;
                    text = text + "enabled=true" + Environment.NewLine; ;
                }
                else
                {
                    text = text + Environment.NewLine + "[Citrix]" + Environment.NewLine;
                    text = text + "enabled=false" + Environment.NewLine; ;
                }
            }

            writer.Write(text);
            writer.Close();
        }
        #endregion

        #region (5) (6)RegisterEngines
        public void RegisterComEngine(string directory, string filePath) {
            ProcessStartInfo si = new ProcessStartInfo(filePath);
            si.Arguments = "/RegServer";
            si.WorkingDirectory = directory;
            si.CreateNoWindow = true;
            // Shell execution must be off for CreateNoWindow to take effect.
            si.UseShellExecute = false;
            Process p = System.Diagnostics.Process.Start(si);
            // Waits with no timeout, so engines register one after another, and an executable that
            // never exits holds Commit here. The exit code is not read.
            p.WaitForExit();
            p.Close();
        }
        #endregion

        #region (7) mergeConfigwithUpdatedSettings - mergePersistConfigFile(target|temp|filepath)
#if CONFIG_FILE_MANAGER // dead: nothing calls it, and its ConfigFileManager is in no file (README)
        public void MergeUserSettingsWithInstallXml(string targetdir, string srcFilename, string destFilename)
        {
            string dir = @"c:\program files\Minerex\West\";
            string strTempFileDir = string.Empty;
            EventLog eventlog = new EventLog();
            eventlog.Log = "Minerex West";
            eventlog.Source = "Dealproof";
            eventlog.WriteEntry("DP Install:MergeConfigXml", EventLogEntryType.Information);
            
            try
            {
                strTempFileDir = System.Environment.GetEnvironmentVariable("TEMP");

                if (strTempFileDir != string.Empty)
                {
                    strTempFileDir = strTempFileDir + srcFilename;

                    if (File.Exists(strTempFileDir))
                    {
                        if (targetdir != null)
                        {
                            dir = targetdir;
                        }
                        dir = dir + destFilename;

                        if (File.Exists(dir))
                        {
                            eventlog.WriteEntry("Invoking ConfigFileManager:" + dir + " to " + strTempFileDir, EventLogEntryType.Information);
                            // Same lookup as mergeDoNotFlagListXML, but the installed file and the
                            // saved copy are handed to ConfigFileManager and saved instead of
                            // copied over.
                            ConfigFileManager oCFG = new ConfigFileManager(dir, strTempFileDir, false);
                            oCFG.Save();
                            eventlog.WriteEntry("done saving config file.........", EventLogEntryType.Information);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                eventlog.WriteEntry(e.StackTrace.ToString(), EventLogEntryType.Information);
            }
        }

#endif

        public void mergeDoNotFlagListXML(string targetdir, string srcFilename, string destFilename) {
            string dir = @"c:\program files\Minerex\West\";

            string strTempFileDir = string.Empty;
            EventLog eventlog = new EventLog();
            eventlog.Log = "Minerex West";
            eventlog.Source = "Dealproof";
            eventlog.WriteEntry("DP Install:mergeDoNotFlagListXML", EventLogEntryType.Information);

            try {
                strTempFileDir = System.Environment.GetEnvironmentVariable("TEMP");

                if (strTempFileDir != string.Empty) {
                    // TEMP has no trailing separator, so srcFilename carries the leading
                    // backslash. destFilename has none, so targetdir must end in one.
                    strTempFileDir = strTempFileDir + srcFilename;

                    if (File.Exists(strTempFileDir)) {
                        if (targetdir != null) {
                            dir = targetdir;
                        }
                        dir = dir + destFilename;

                        // Copies only when both the saved copy and the installed file exist. With
                        // no saved copy, the freshly installed list stays as it is.
                        if (File.Exists(dir)) {
                            eventlog.WriteEntry("Invoking ConfigFileManager:" + dir + " to " + strTempFileDir, EventLogEntryType.Information);
                            File.Copy(strTempFileDir, dir, true);
                            eventlog.WriteEntry("done saving config file.........", EventLogEntryType.Information);
                        }
                    }
                }
            } catch (Exception e) {
                // Errors are logged with their stack trace only and not rethrown, so a failed
                // restore never stops Commit.
                eventlog.WriteEntry(e.StackTrace.ToString(), EventLogEntryType.Information);
            }
        }

        #endregion

        #region (9) LocalUrlModification - ReplaceLocalUrlInFile(replacement|filename)
        public void ReplaceLocalUrlInFile(string filePath, string targetDir)
        {
            StreamReader reader;
            string text;
            string starttag = "<localUrl>";
            string endtag = "</localUrl>";
            string tagtext = "";
            int tagLength = 0;
            int startPos = 0;
            int endPos = 0;
            EventLog eventlog = new EventLog();
            eventlog.Log = "Minerex West";
            eventlog.Source = "Dealproof";
            
            if (File.Exists(filePath))
            {
                reader = File.OpenText(filePath);
                text = reader.ReadToEnd();
                reader.Close();

                if (text.Contains(starttag) && text.Contains(endtag))
                {
                    // Only the first start tag and the first end tag are used. For
                    // "<localUrl>old</localUrl>" at the start of the file, startPos is 0, endPos
                    // is 13 + 11 = 24, and the span is 24 characters.
                    startPos = text.IndexOf(starttag);
                    endPos = text.IndexOf(endtag) + endtag.Length;
                    tagLength = endPos - startPos;

                    // If the first end tag comes before the first start tag, the length is zero or
                    // less and the file is left untouched.
                    if (tagLength > 0)
                    {
                        tagtext = text.Substring(startPos, tagLength);
                        // Replace swaps every copy of that exact span, not only the first.
                        text = text.Replace(tagtext, starttag + targetDir + endtag);
                        // The file is rewritten only when a span was found.
                        StreamWriter writer = File.CreateText(filePath);
                        writer.Write(text);
                        writer.Close();
                    }
                }
            }
            else
            {
                eventlog.WriteEntry("DP Install:ReplaceLocalUrlInFile: file not found = " + filePath, EventLogEntryType.Information);
            }
        }
        #endregion
        public void updUsageTrackingURL(string filePath, string exeVersion, string velrovexPswd)
        {
            EventLog eventlog = new EventLog();
            eventlog.Log = "Minerex West";
            eventlog.Source = "Dealproof";
            string strDPUrl = string.Empty;
            string strFIUrl = string.Empty;
            string encVelrovexPswd = string.Empty;

            // An empty password is not encrypted, and [DP_USAGE_COUNTER_ID] is then replaced by an
            // empty string.
            if (velrovexPswd != "" && velrovexPswd != string.Empty)
            {
                encVelrovexPswd = Utility.EncryptString(velrovexPswd);
            }

            // Exact, case-sensitive names. Any other value logs an entry and leaves both URLs
            // empty, so their placeholders are replaced by empty strings.
            switch (exeVersion)
            {
                case "DP_STANDALONE_PROD":
                case "LIVE_MATTER_PROD":
                    {
                        strDPUrl = @"https://services.example/V1/DealproofUsageCounters";
                        strFIUrl = @"https://services.example/V1/FederatedIdentity";
                        break;
                    }
                case "DP_STANDALONE_QA":
                case "LIVE_MATTER_QA":
                    {
                        strDPUrl = @"https://servicesqa.example/V1/DealproofUsageCounters";
                        strFIUrl = @"https://servicesqa.example/V1/FederatedIdentity";
                        break;
                    }
                case "DP_STANDALONE_DEV":
                case "LIVE_MATTER_DEV":
                    {
                        strDPUrl = @"http://servicestest.example/V1/DealproofUsageCounters";
                        strFIUrl = @"http://servicestest.example/V1/FederatedIdentity";
                        break;
                    }
                default:
                    {
                        eventlog.WriteEntry("DP Install:updUsageTrackingURL - Unknown DP Exe Version received", EventLogEntryType.Information);
                        break;
                    }
            }

            StreamReader tr = File.OpenText(filePath);
            string text = tr.ReadToEnd();
            tr.Close();
            StreamWriter writer = File.CreateText(filePath);
            
            if (text.Contains("[DP_USAGE_COUNTER_WS_URL]"))
            {
                text = text.Replace("[DP_USAGE_COUNTER_WS_URL]", strDPUrl);
            }

            if (text.Contains("[FEDERATED_IDENTITY_WS_URL]"))
            {
                text = text.Replace("[FEDERATED_IDENTITY_WS_URL]", strFIUrl);
            }

            if (text.Contains("[DP_EXE_VERSION]"))
            {
                text = text.Replace("[DP_EXE_VERSION]", exeVersion);
            }

            if (text.Contains("[DP_USAGE_COUNTER_ID]"))
            {
                text = text.Replace("[DP_USAGE_COUNTER_ID]", encVelrovexPswd);
            }

            writer.Write(text);
            writer.Close();
        }

        public void replaceDisableLinks(string filePath, string disableVELROVEXLinks, string disableKeyCiteLinks)
        {
            EventLog eventlog = new EventLog();
            eventlog.Log = "Minerex West";
            eventlog.Source = "Dealproof";
            eventlog.WriteEntry("DP Install:replaceDisableLinks :" + disableVELROVEXLinks + " " + disableKeyCiteLinks, EventLogEntryType.Information);

            // Read the source file into a string
            StreamReader tr = File.OpenText(filePath);
            string text = tr.ReadToEnd();
            tr.Close();

            StreamWriter writer = File.CreateText(filePath);

            if (text.Contains("[DP_DISABLE_VELROVEX_LINKS]"))
            {
                text = text.Replace("[DP_DISABLE_VELROVEX_LINKS]", disableVELROVEXLinks);
            }

            if (text.Contains("[DP_DISABLE_KEYCITE_LINKS]"))
            {
                text = text.Replace("[DP_DISABLE_KEYCITE_LINKS]", disableKeyCiteLinks);
            }

            writer.Write(text);
            writer.Close();
        }
    }
}
