namespace AnalyzerServiceInstallCustomAction
{
    using System;
    using System.Configuration.Install;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.ServiceProcess;
    using System.Text.RegularExpressions;

    [System.ComponentModel.RunInstallerAttribute(true)]
    public class InstallCustomAction : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components;
        public InstallCustomAction()
        {
            this.InitializeComponent();
        }

        public override void Install(System.Collections.IDictionary stateSaver)
        {   
            base.Install(stateSaver);
        }

        public override void Commit(System.Collections.IDictionary savedState)
        {
            base.Commit(savedState);

            EventLog l = new EventLog();
            l.Source = "AnalyzerService";

            #region AppConfigUpdater
            if (this.Context.Parameters.ContainsKey("appConfigUpdate"))
            {
                string[] elements;
                DirectoryInfo targetDirectory;
                FileInfo[] fileInfoList;
                string portNumber;
                string appConfigUpdate = this.Context.Parameters["appConfigUpdate"];

                elements = appConfigUpdate.Split(new char[] { '|' });
                targetDirectory = new DirectoryInfo(elements[0] + elements[1]);
                fileInfoList = targetDirectory.GetFiles(elements[2]);
                portNumber = elements[3].ToString();

                foreach (FileInfo fi in fileInfoList)
                {
                    l.WriteEntry("Commit: appConfigUpdate:" + fi.FullName + " - " + elements[0] + " - " + portNumber, EventLogEntryType.Information);
                    ReplacePlaceholdersInFile(fi.FullName, elements[0], portNumber);
                }
            }
            #endregion

            # region AddingPortNumberToDealProof

            if (this.Context.Parameters.ContainsKey("updDPPortNumber"))
            {
                string updateDPPort = this.Context.Parameters["updDPPortNumber"];
                
                string[] portDetails = updateDPPort.Split(new char[] { '|' });
                string userSelectedLoc = portDetails[0];

                if (userSelectedLoc != "" || userSelectedLoc != string.Empty)
                {
                    ReplacePlaceHolderInDealProof(portDetails[0]);
                }
                
            }

            # endregion
        }

        public void ReplacePlaceholdersInFile(string filePath, string targetDir, string portNumber)
        {
            string defaultTargetDir = @"c:\program files\Minerex\West\";
            string portPattern = @"channel.*tcp.*?port=" + "\"" + @"(?<PORT_NUMBER>[0-9]+)" + "\"";
            Match match;
            string newText = string.Empty;
            EventLog l = new EventLog();
            l.Source = "AnalyzerService";


            if (targetDir != null)
                defaultTargetDir = targetDir;

            StreamReader sr = File.OpenText(filePath);
            string text = sr.ReadToEnd();
            sr.Close();

            StreamWriter sw = File.CreateText(filePath);

            if (text.Contains("[TARGETDIR]"))
            {
                text = text.Replace("[TARGETDIR]", defaultTargetDir);
            }
            if (text.Contains("[PORT_NUMBER]"))
            {
                l.WriteEntry("Placeholder found. Replacing with the new port number", EventLogEntryType.Information);
                text = text.Replace("[PORT_NUMBER]", portNumber);
            }
            else
            {
                match = Regex.Match(text, portPattern, RegexOptions.IgnoreCase);

                if (match.Success)
                {
                    l.WriteEntry("Match found....replacing Port Number using regex..", EventLogEntryType.Information);
                    string searchKey = match.Groups["PORT_NUMBER"].ToString();
                    newText = Regex.Replace(text, "(?<=:|port=\")" + searchKey + "(?![0-9])", portNumber, RegexOptions.IgnoreCase);
                    text = newText;
                }
            }
            sw.Write(text);
            sw.Close();

            //StartService
            l.WriteEntry("Commit: Starting the service", EventLogEntryType.Information);
            string serviceName = "Minerex.West.Dealproof.AnalyzerService";
            ServiceController sc = new ServiceController(serviceName);
            if (sc.Status == ServiceControllerStatus.Stopped)
                sc.Start();
            l.WriteEntry("Commit: Service successfully started", EventLogEntryType.Information);
        }

        public void ReplacePlaceHolderInDealProof(string portNumber)
        {
            string dealProofInstallLoc = null;
            string portPattern = @"tcp.*localhost:(?<PORT_NUMBER>[0-9]+)/AnalyzerFactory";
            Match match;
            string newText = string.Empty;
            EventLog l = new EventLog();
            l.Source = "AnalyzerService";
            string newTextCitrix = string.Empty;
            string citrixPattern = "<add key=\"isCitrixEnvironment\" value=\"n\"/>";

            //Getting DealProof Installation Dir from RegKey
            dealProofInstallLoc = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\software\minerex west\licensing\dealproof", "install location", null);
            if (dealProofInstallLoc == null)
            {
                l.WriteEntry("In ReplacePlaceHolderInDealProof:RegKey not found..", EventLogEntryType.Error);
                return;
            }
            string configFile = dealProofInstallLoc + @"/bin/dealproof.config";


            if (File.Exists(configFile))
            {
                StreamReader sr = File.OpenText(configFile);
                string text = sr.ReadToEnd();
                sr.Close();

                StreamWriter sw = File.CreateText(configFile);
                if (text.Contains("[PORT_NUMBER]"))
                {
                    l.WriteEntry("In ReplacePlaceHolderInDealProof:Placeholder found. Replacing with the new port number", EventLogEntryType.Information);
                    text = text.Replace("[PORT_NUMBER]", portNumber);
                }
                else
                {
                    match = Regex.Match(text, portPattern, RegexOptions.IgnoreCase);

                    if (match.Success)
                    {
                        l.WriteEntry("In ReplacePlaceHolderInDealProof:Match found....replacing Port Number using regex..", EventLogEntryType.Information);
                        string searchKey = match.Groups["PORT_NUMBER"].ToString();

                        newText = Regex.Replace(text, "(?<=:|port=\")" + searchKey + "(?![0-9])", portNumber, RegexOptions.IgnoreCase);
                        text = newText;
                    }
                }

                //Updtae isCitrixEnvironment
                if (text.Contains(citrixPattern))
                {
                    string cNewText = "<add key=\"isCitrixEnvironment\" value=\"y\"/>";
                    newTextCitrix = text.Replace(citrixPattern, cNewText);
                    text = newTextCitrix;

                    l.WriteEntry("In ReplacePlaceHolderInDealProof:Updating CitrixFlag..", EventLogEntryType.Information);
                }

                sw.Write(text);
                sw.Close();
            }
            else
            {
                l.WriteEntry("In ReplacePlaceHolderInDealProof: Config not found:" + configFile, EventLogEntryType.Error);
            }
        }



        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
