/*
 * Resolves bracketed path placeholders such as "[Root]" from the "add" entries of an "appSettings"
 * XML element, preferring a value keyed for the current Windows version and falling back to one
 * keyed for the processor bitness. The settings are read lazily on the first lookup, and the OS
 * and architecture suffixes are each computed once and then cached. On a platform other than the
 * handled Windows NT versions, reading OS throws PlatformNotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions
{
    /// <summary>
    /// Holds the settings dictionary and the cached OS and architecture suffixes used by
    /// ValueOfPlaceholder.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        private readonly IXmlFileAccessor xmlFileAccessor;
        private bool _initialized;
        private string _os;
        private string _osArchetecture;

        public AppSettings(IXmlFileAccessor xmlFileAccessor)
        {
            this.xmlFileAccessor = xmlFileAccessor;
            Settings = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Settings { get; set; }

        /// <summary>
        /// Example: "[Root]" becomes key "Root", then "Root_7" is looked up first and "Root_64"
        /// second; if neither exists the result is an empty string, never null.
        /// </summary>
        public string ValueOfPlaceholder(string placeholder)
        {
            // Both suffixes are read before any lookup, so an unsupported OS throws here even when
            // an architecture-specific key exists.
            string targetOS = OS;
            string targetOSArch = OSArchetecture;
            string key = placeholder.Replace("[", "").Replace("]", "");

            string foundValue = getKeyValue(key + "_" + targetOS);
            string foundValueArch = getKeyValue(key + "_" + targetOSArch);

            return foundValue ?? (foundValueArch ?? string.Empty);
        }

        public string OSArchetecture
        {
            get
            {
                if (string.IsNullOrEmpty(_osArchetecture))
                {
                    _osArchetecture = getOSArchitecture();
                }

                return _osArchetecture;
            }
            set { _osArchetecture = value; }
        }

        public string OS
        {
            get
            {
                if (string.IsNullOrEmpty(_os))
                {
                    _os = getOS();
                }

                return _os;
            }
            set { _os = value; }
        }

        private string getKeyValue(string lookupKey)
        {
            // The first lookup loads every entry into Settings; later calls only read the
            // dictionary.
            if (!_initialized)
            {
                populateKeys();
            }

            string value;
            Settings.TryGetValue(lookupKey, out value);

            return value;
        }

        private void populateKeys()
        {
            // The flag is set before reading, so population runs at most once per instance even if
            // it throws part way.
            _initialized = true;

            XElement appSettings = xmlFileAccessor.GetElement("appSettings");
            IEnumerable<XElement> settings = appSettings.Elements("add");


            foreach (XElement setting in settings)
            {
                XAttribute key = setting.Attribute("key");
                XAttribute value = setting.Attribute("value");

                // Entries missing either attribute are skipped; a repeated key makes
                // Dictionary.Add throw ArgumentException.
                if (key != null && value != null)
                {
                    Settings.Add(key.Value, value.Value);
                }
            }
        }



        private string getOSArchitecture()
        {
            string pa = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            // Only the first three characters are compared, ignoring case: "AMD64" gives "64",
            // while "x86" or a missing variable gives "32".
            return (
                       !String.IsNullOrEmpty(pa) &&
                       String.Compare(pa, 0, "x86", 0, 3, true) != 0
                       )
                       ? "64"
                       : "32";
        }

        private string getOS()
        {
            OperatingSystem os = Environment.OSVersion;
            Version vs = os.Version;

            return OSName(os.Platform, vs.Major, vs.Minor);
        }

        private string OSName(PlatformID os, int major, int minor)
        {
            string osName = string.Empty;

            // Version 5 with minor 0 throws, any other 5.x maps to "XP", and every 6.x maps to
            // "7".
            if (os == PlatformID.Win32NT && (major == 5 || major == 6))
            {
                switch (major)
                {
                    case 5:
                        if (minor == 0)
                        {
                            throwUnSupported();
                            break;
                        }
                        else
                        {
                            osName = "XP";
                            break;
                        }

                    case 6:
                        osName = "7";
                        break;

                    default:
                        throwUnSupported();
                        break;


                }
            }
            else
            {
                throwUnSupported();
            }

            return osName;
        }

        private void throwUnSupported()
        {
            throw new PlatformNotSupportedException();
        }

    }
}
