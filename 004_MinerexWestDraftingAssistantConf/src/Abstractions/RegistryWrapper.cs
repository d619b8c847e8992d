/*
 * Reads and writes registry values from a single backslash path whose first segment picks the
 * hive. GetValue and SetValue both reject null or empty arguments, split the path into a root key
 * and a subkey path, open the subkey and throw RegistryKeyNotFoundException when it cannot be
 * found. Subkeys are opened read-only for reads and writable for writes, and disposed after use.
 */
using System;
using Microsoft.Win32;
using Minerex.West.DraftingAssistant.ConfigurationManager.Exceptions;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions
{
    public class RegistryWrapper : IRegistryWrapper
    {
        /// <summary>
        /// Returns whatever the registry holds under the value name in the opened subkey.
        /// </summary>
        public object GetValue(string path, string key)
        {
            object retVal = null;
            // Each ArgumentException is built before the check and carries the offending argument
            // as its message.
            throwIfNull(path, new ArgumentException(path));
            throwIfNull(key, new ArgumentException(key));

            string childPath = string.Empty;

            RegistryKey registryRoot = getRoot(path, out childPath);

            using (RegistryKey registrykey = registryRoot.OpenSubKey(childPath, false))
            {
                if (registrykey == null)
                {
                    throw new RegistryKeyNotFoundException(string.Format("Unable to find key {0} in path '{1}'", key, path));
                }

                retVal = registrykey.GetValue(key);
            }

            return retVal;
        }



        /// <summary>
        /// Example: "HKEY_LOCAL_MACHINE\Software\Vendor" gives LocalMachine and childPath
        /// "Software\Vendor"; a path with a single segment leaves childPath as ".".
        /// </summary>
        private RegistryKey getRoot(string path, out string childPath)
        {
            childPath = ".";
            string[] pathElements = getSegments(path);

            if (pathElements.Length == 0)
            {
                return null;
            }

            if (pathElements.Length > 1)
            {
                childPath = createPath(pathElements, 1);
            }

            // The "MACHINE" test is case-sensitive, while the "CURRENT" test upper-cases the
            // segment first.
            if (pathElements[0].Contains("MACHINE"))
            {
                return Registry.LocalMachine;
            }
            if (pathElements[0].ToUpperInvariant().Contains("CURRENT"))
            {
                return Registry.CurrentUser;
            }

            throw new RegistryKeyNotFoundException(string.Format("Couldn't determine root of key path: {0}", path));
        }

        private string createPath(string[] segments, int startingIndex)
        {
            return string.Join(@"\", segments, startingIndex, segments.Length - startingIndex);
        }

        private string[] getSegments(string path)
        {
            // Repeated or leading backslashes produce no empty segments, so
            // "\\HKEY_CURRENT_USER\\App" still yields two segments.
            return path.Split(@"\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        }

        public void SetValue(string path, string key, object value)
        {
            throwIfNull(path, new ArgumentException(path));
            throwIfNull(key, new ArgumentException(key));
            string childPath = string.Empty;
            RegistryKey registryRoot = getRoot(path, out childPath);
            // An empty path, or one of only backslashes, yields no segments and therefore a null
            // root.
            if (registryRoot == null)
            {
                throw new RegistryKeyNotFoundException(string.Format("Couldn't determine root of key path: {0}", path));
            }

            using (RegistryKey registrykey = registryRoot.OpenSubKey(childPath, true))
            {
                if (registrykey == null)
                {
                    throw new RegistryKeyNotFoundException(string.Format("Unable to find key {0} in path '{1}'", key, path));
                }
                registrykey.SetValue(key, value);
            }
        }

        /// <summary>
        /// Treats an empty string the same as null.
        /// </summary>
        private void throwIfNull(object value, Exception exception)
        {
            if (value == null)
            {
                throw exception;
            }

            if (value is string && string.IsNullOrEmpty(value as string))
            {
                throw exception;
            }
        }
    }
}
