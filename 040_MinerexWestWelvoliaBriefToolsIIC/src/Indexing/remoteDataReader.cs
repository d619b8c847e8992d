/*
 * Wraps WMI ManagementObject results as plain objects. ShareDrive copies a share's Path, Name and
 * __SERVER properties. LogicalDrive reads DeviceID, falling back to LocalName when that read
 * throws. It reads SystemName and ProviderName, falling back to parsing the server out of
 * RemotePath, which then also becomes the provider.
 */
using System;
using System.Management;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    class ShareDrive
    {
        private String _fullpath;
        private String _sharename;
        private String _server;

        public ShareDrive(ManagementObject share)
        {
            _fullpath = (String)share["Path"];
            _sharename = (String)share["Name"];
            _server = (String)share["__SERVER"];
        }

        public String Path
        {
            get { return _fullpath; }
        }

        public String Name
        {
            get { return _sharename; }
        }

        public String ServerName
        {
            get { return _server; }
        }
    }

    class LogicalDrive
    {
        private String _device_id;
        private String _server;
        private String _provider;

        public LogicalDrive(ManagementObject ldrive)
        {
            try
            {
                _device_id = (String)ldrive["DeviceID"];
            }
            catch {
                // Reached only when reading DeviceID throws.
                _device_id = (String)ldrive["LocalName"];
            }
            try
            {
                _server = (String)ldrive["SystemName"];
                _provider = (String)ldrive["ProviderName"];
            }
            catch {
                _server = (String)ldrive["RemotePath"];
                // Takes the text between the leading double backslash and the next backslash.
                // Example: "\\srv01\share" has its next backslash at index 7, so Substring(2, 5)
                // gives "srv01". With no later backslash, IndexOf returns -1 and Substring throws.
                _server = _server.Substring(2,_server.IndexOf("\\",2,_server.Length - 2)-2);
                _provider = (String)ldrive["RemotePath"];
            }
        }

        public String Provider
        {
            get { return _provider; }
        }

        public String DriveLetter
        {
            get { return _device_id; }
        }

        public String ServerName
        {
            get { return _server; }
        }
    }
}
