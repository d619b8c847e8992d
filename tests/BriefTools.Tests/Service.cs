/*
 * Sets up, once per process in the static constructor, what the BriefTools tests share. It creates
 * a unique temporary root and points the config environment variable at a folder under it. It
 * writes preference values for the server URL, indexed extensions and user name, and copies the
 * cite finder data files into a program folder under the root. Finally it starts a local server on
 * a free port that accepts one user. NewFolder then creates test folders under that root.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BriefToolsService;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BriefTools.Tests
{
    /// <summary>Own preference store, log and program folders, the service stand-in on a free port, user "alice".</summary>
    public static class Service
    {
        /// <summary>
        /// A new GUID per process keeps runs from sharing folders or files.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "brieftools-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly BriefToolsServer Server;

        static Service()
        {
            // Set before any preference store is opened below, so the store opened next can see
            // it.
            Environment.SetEnvironmentVariable("WELVOLIA_CONFIG_DIR", Path.Combine(Root, "config"));
            // Binding port 0 lets the system pick a free port. The listener is stopped so the
            // server can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/V1/";
            listener.Stop();
            IPreferenceStore da = PreferencesXmlStore.GetXmlStore("DraftingAssistant");
            da.OpenProductKey(PreferenceCategory.User, "Product_Settings/BriefTools/Server").SetValue("RemoteServer", url);
            IPreferenceKey bt = da.OpenProductKey(PreferenceCategory.User, "Product_Settings/BriefTools");
            bt.SetValue("Extensions", ".txt;.docx");
            bt.SetValue("UserName", "Alice");
            new Config().AdminToolPassword = "alice";
            // The data files 041 ships, in a program folder of our own.
            string app = Path.Combine(Root, "app"), data = Path.Combine(Path.Combine(app, "Common"), "CiteFinderTool");
            Directory.CreateDirectory(data);
            // Copies from the test output folder's Common/CiteFinderTool. File.Copy does not
            // overwrite, which is fine because the root is new each run.
            foreach (string file in Directory.GetFiles(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Common"), "CiteFinderTool")))
                File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            // Points the program folder at app, where the data files were just copied.
            new WsfConfig().TargetDir = app;
            // The server accepts only the listed user; other names are refused, as one
            // IndexingTests check relies on.
            Server = new BriefToolsServer(url, new[] { "alice" });
            Server.Start();
        }

        /// <summary>A new folder under the test root, as the UNC path on this machine that Mono (MONO_IOMAP=all) maps to it.</summary>
        public static string NewFolder(string name, params string[] files)
        {
            string dir = Path.Combine(Root, name);
            Directory.CreateDirectory(dir);
            // Arguments alternate name, content. A trailing name with no content is ignored, and
            // no arguments give an empty folder.
            for (int i = 0; i + 1 < files.Length; i += 2)
                File.WriteAllText(Path.Combine(dir, files[i]), files[i + 1]);
            // For example, dir /tmp/r/memos becomes \\localhost\..\tmp\r\memos.
            return @"\\localhost\.." + dir.Replace('/', '\\');
        }
    }
}
