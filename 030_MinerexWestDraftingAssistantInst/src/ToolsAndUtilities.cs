/*
 * Downloads a file from a host into an existing local directory through injected file-system and
 * web-client abstractions, and keeps a progress table keyed by host plus remote path.
 * WebGetBinaryFile creates the table entry, so it must run before GetProgress for the same host
 * and path; asking about an unknown download throws. The class is exposed to COM and derives from
 * MarshalByRefObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DraftingAssistant.InstallShield
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ToolsAndUtilities : MarshalByRefObject
    {
        readonly IFileSystem filesystem;
        readonly IWebclient webclient;
        /// <summary>
        /// Set by each WebGetBinaryFile call and read by downloadFile to build the target path, so
        /// it is shared by every download on this instance.
        /// </summary>
        private string downloadPath;

        readonly Dictionary<string, int> downloads = new Dictionary<string, int>();

        public ToolsAndUtilities(IFileSystem filesystem, IWebclient webclient)
        {
            this.filesystem = filesystem;
            this.webclient = webclient;
        }

        /// <summary>
        /// Lets callers that pass no arguments, such as COM clients, create the object with the
        /// concrete wrappers.
        /// </summary>
        public ToolsAndUtilities()
            : this(new FileSystemWrapper(), new WebClientWrapper())
        {
        }

        public void WebGetBinaryFile(string localPath, string hostName, string remotePath, bool reportProgress, string logPath)
        {
            downloadPath = localPath;

            if (!filesystem.DirExists(downloadPath))
            {
                throw new DirectoryNotFoundException(downloadPath + " was not found.");
            }

            downloadFile(hostName, remotePath, logPath);
        }

        private void downloadFile(string hostName, string remotePath, string logPath)
        {
            addDownloadKey(hostName, remotePath);
            subscribeToProgressEvents();

            webclient.DownloadFile(hostName + remotePath, Path.Combine(downloadPath, Path.GetFileName(remotePath)));
        }

        private void subscribeToProgressEvents()
        {
        }

        private void addDownloadKey(string hostName, string remotePath)
        {
            string key = makeDownloadKey(hostName, remotePath);

            if (!downloads.ContainsKey(key))
            {
                downloads.Add(key, 0);
            }
            else
            {
                // A repeat download of the same host and path resets its progress to 0 instead of
                // adding a duplicate key.
                downloads[key] = 0;
            }
        }

        public int GetProgress(string hostName, string remotePath)
        {
            string key = makeDownloadKey(hostName, remotePath);

            if (!downloads.ContainsKey(key))
            {
                throw new Exception("This download doesn't exist");
            }

            return downloads[key];
        }

        private string makeDownloadKey(string hostName, string remotePath)
        {
            // The key joins host and remote path, so GetProgress finds an entry whatever local path was used.
            return string.Format("{0}{1}", hostName, remotePath);
        }

    }
}
