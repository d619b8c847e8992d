/*
 * Converts local or mapped-drive paths into UNC paths, using a snapshot of the machine's shares
 * and drives that the constructor reads from WMI. GetUNC tries the shares first and picks the
 * longest share path that ends on a folder boundary of the input. If no share matches, it looks up
 * the path's drive letter among local disks and network connections. A local disk gives a
 * \\server\X$ form, and a drive with a Provider value gives Provider plus the rest of the path.
 * When Wmi reports a class as absent, the matching array stays empty and GetUNC can only return
 * the input unchanged or "".
 */
using System;
using System.Collections;
using System.IO;
using System.Management;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    public class BTPath
    {
        public enum PathCompare
        {
            Subset,
            Superset,
            Equal,
            NoRelation
        };

        /// <summary>
        /// Filled once by the constructor and never null: it is an empty array when Win32_Share is
        /// unavailable.
        /// </summary>
        internal ShareDrive[] _shares;
        /// <summary>
        /// Local disks come first, followed by network connections, in one array sized to hold both
        /// lists.
        /// </summary>
        internal LogicalDrive[] _logical_disks;

        public BTPath()
        {
            int num_shares = 0;
            ManagementClass shares = Wmi("Win32_Share");
            if(shares != null)
            {
                _shares = new ShareDrive[shares.GetInstances().Count];
                foreach(ManagementObject nextObject in shares.GetInstances())
                    _shares[num_shares++] = new ShareDrive(nextObject);
            }
            else
                _shares = new ShareDrive[0];

            int i = 0;
            ManagementClass diskDrive = Wmi("Win32_LogicalDisk");
            ManagementClass networkDrive = Wmi("Win32_NetworkConnection");

            int num_disks = 0, num_network = 0;
            if (diskDrive != null)
                num_disks = diskDrive.GetInstances().Count;
            if (networkDrive != null)
                num_network = networkDrive.GetInstances().Count;
            // For example, 3 local disks and 2 network connections give 5 slots: disks at 0..2,
            // connections at 3..4.
            i = (num_disks + num_network);

            _logical_disks = new LogicalDrive[i];
            
            // num_shares is reused here as the write index into _logical_disks, so it must restart
            // at 0 after holding the share count.
            num_shares = 0;

            if (diskDrive != null)
            {
                foreach (ManagementObject nextObject in diskDrive.GetInstances())
                    _logical_disks[num_shares++] = new LogicalDrive(nextObject);
            }
            if (networkDrive != null)
            {
                foreach (ManagementObject nextObject in networkDrive.GetInstances())
                    _logical_disks[num_shares++] = new LogicalDrive(nextObject);
            }
        }

        // Under Mono WMI's instances can't be read: such a class counts as absent (null), as the checks above expect.
        private static ManagementClass Wmi(string name)
        {
            // GetInstances is called only to trigger the exception early. The instances it returns
            // are discarded, and callers query them again.
            try { ManagementClass wmi = new ManagementClass(name); wmi.GetInstances(); return wmi; }
            catch (NotImplementedException) { return null; }
        }

        /// <summary>
        /// Returns "" for null or empty input, for a relative path, and when neither a share nor a
        /// drive letter matches.
        /// </summary>
        public string GetUNC(string path)
        {
            if (path == null || path.Length == 0)
                return "";

            if (IsUNC(path))	// alread UNC
                return path;

            ArrayList possible_matches = new ArrayList();
            foreach (ShareDrive sd in _shares) 
            {
                if (sd.Path != null && sd.Path.Length > 0)
                {
                    // A case-sensitive prefix test, so "c:\docs" does not match a share path
                    // "C:\Docs". The drive-letter step below upper-cases both sides.
                    if (path.StartsWith(sd.Path))
                        possible_matches.Add(sd);
                }
            }

            if (possible_matches.Count > 0)
            {
                ShareDrive best_match = null;
                foreach (ShareDrive sd in possible_matches)
                {
                    if (best_match == null)
                    {
                        // Share path "C:\Docs" matches "C:\Docs\a.doc" because the remainder
                        // starts with "\", but it does not match "C:\Docs2\a.doc".
                        if (sd.Path.EndsWith("\\") || path.Substring(sd.Path.Length).StartsWith("\\"))
                        {
                            best_match = sd;
                            continue;
                        }
                    }

                    // Once a boundary match exists, a longer share path that also ends on a folder
                    // boundary replaces it, so the most specific share wins.
                    if (best_match != null && sd.Path.Length > best_match.Path.Length
                        && (sd.Path.EndsWith("\\") || path.Substring(sd.Path.Length).StartsWith("\\")))
                        best_match = sd;
                }

                if (best_match != null)
                {
                    string result = "\\\\" + best_match.ServerName + "\\" + best_match.Name;
                    // A separator is added only when neither side supplies one. For example, share
                    // Path "C:\Docs\", Name "Docs", server "srv" and input "C:\Docs\a.doc" leave
                    // the remainder "a.doc", which gives \\srv\Docs\a.doc.
                    result += ( ( best_match.Name.EndsWith("\\") || path.Substring(best_match.Path.Length).StartsWith("\\")) ? "" : "\\" );
                    result += path.Substring(best_match.Path.Length);
                    return result;
                }
            }

            // Fallback when no share covers the path: map the drive letter instead.
            string root = Path.GetPathRoot(path);
            string dirname = Path.GetDirectoryName(path);

            if (root == null)
                return "";

            // Keeps the part below the root, file name included, as the share branch does.
            if (dirname != null)
                dirname = path.Substring(root.Length);

            if (root != "")
            {
                // Trims a root such as "C:\" to "C:" before comparing it, case-insensitively, with
                // each DriveLetter.
                root = (root.EndsWith("\\") ? root.Substring(0, root.Length - 1) : root);
                foreach (LogicalDrive ld in _logical_disks)
                {
                    if (ld.DriveLetter.ToUpper() == root.ToUpper())
                    {
                        // With ServerName "PC1" and input "C:\Docs\a.doc", the result is
                        // \\PC1\C$\Docs\a.doc. With Provider "\\srv\share", the result is
                        // \\srv\share\Docs\a.doc.
                        if (ld.Provider == null || ld.Provider.Length == 0)
                            return (System.String.Format(@"\\{0}\{1}$\{2}", ld.ServerName, ld.DriveLetter.ToUpper().Substring(0, 1), dirname));
                        else
                            return (System.String.Format(@"{0}\{1}", ld.Provider, dirname));
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Needs a leading "\\" and a further backslash after it. "\\server\share" qualifies, but
        /// "\\server" alone does not.
        /// </summary>
        private bool IsUNC(string path)
        {
            if (path.StartsWith(@"\\") && path.IndexOf(@"\", 2) != -1)
                return true;

            return false;
        }

        static public PathCompare Compare(string path1, string path2)
        {
            return PathCompare.NoRelation;
        }
    }
}
