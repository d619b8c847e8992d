/*
 * Holds the serializable data for index collections and documents, and FileBrowserHelper, which a
 * file browser uses for display and sizing work. The helper gets shell type names and icons
 * through a nested Win32 wrapper, maps file names to the extensions the tools handle, and splits
 * paths. It filters entries by attribute text, estimates indexing minutes from a configured rate,
 * and builds hover text for collections, folders and documents. It also counts folders and files
 * recursively. IsSharedFolder keeps share paths in m_FileSharePaths, so a call with null must fill
 * that cache before any lookup with a real path can return true.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using System.Management;
using System.Drawing;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    /// <summary>
    /// This class is to contain all of the 
    /// necessary collection properties information for serialization
    /// </summary>
    [Serializable]
    public class APSerializableIndexCollection
    {
        /// <summary>
        /// Fields are public and set only by the constructor; the class has no behaviour, so
        /// everything it carries must be one of these fields.
        /// </summary>
        public bool _included;
        public string name;
        public string id;
        public string _did;
        public string fullpath;
        public DateTime _last_indexed_date;
        public IndexCreator _creator;

        /// <summary>
        /// Argument order is full path, collection id, document id, base name, included flag, last
        /// indexed date, creator; namepath lands in fullpath and basename in name.
        /// </summary>
        public APSerializableIndexCollection(string namepath, string cid, string did, string basename, bool included, DateTime lid, IndexCreator creator)
        {

            fullpath = namepath;
            id = cid;
            _did = did;
            name = basename;
            _included = included;
            _last_indexed_date = lid;
            _creator = creator;
        }


    }

    /// <summary>
    /// This class is to contain all of the 
    /// necessary document properties information for serialization
    /// </summary>
    [Serializable]
    public class APSerializableIndexDocument
    {

        /// <summary>
        /// Each field stores one value from a document's properties, with cid tying the document to
        /// its collection and did identifying it.
        /// </summary>
        public string _did;
        public string _cid;
        public string name;
        public string author;
        public bool included;
        public DateTime created;
        public DateTime modified;
        public DateTime last_indexed;
        public DocumentState state;
        public int size;
        public string _errormsg;

        /// <summary>
        /// Here cid comes first and did second, and the error message is last; callers must keep
        /// this order because both ids are strings.
        /// </summary>
        public APSerializableIndexDocument(string cid, string did, string n, string a, bool inc, DateTime create_date, DateTime mod_date, DateTime last_indexed_date, DocumentState s, int sz, string error)
        {
            name = n;
            author = a;
            included = inc;
            created = create_date;
            modified = mod_date;
            last_indexed = last_indexed_date;
            state = s;
            size = sz;
            _did = did;
            _cid = cid;
            _errormsg = error;

        }

    }
   
 

    /// <summary>
    /// Apart from the share cache and the config object, every method works only on its arguments,
    /// so one instance can serve many calls.
    /// </summary>
    public class FileBrowserHelper
    {
        /// <summary>
        /// Supplies EstimatedTime, the per-kilobyte rate that CalculateTimeToIndex multiplies by.
        /// </summary>
        Minerex.West.Welvolia.BriefToolsII.Utilities.Common.Config myRegistry = new Minerex.West.Welvolia.BriefToolsII.Utilities.Common.Config();
        /// <summary>
        /// Lowercased share paths; filled only by IsSharedFolder(null) and read by later
        /// IsSharedFolder calls.
        /// </summary>
        private ArrayList m_FileSharePaths = new ArrayList();

        public FileBrowserHelper()
        {
        }

        /// <summary>
        /// Mirrors the native shell file info layout so Marshal.SizeOf gives the size passed as
        /// cbSizeFileInfo.
        /// </summary>
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            /// <summary>
            /// ByValTStr keeps the name as a fixed inline buffer of 260 characters, and the type
            /// name below gets 80, matching the native struct.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        /// <summary>
        /// Bit flags meant to be OR-ed together, as GetFileIcon does with ICON and SMALLICON.
        /// </summary>
        [Flags]
        enum SHGFI :uint
        {
            SHGFI_ICON = 0x000000100,     // get icon
            SHGFI_DISPLAYNAME = 0x000000200,     // get display name
            SHGFI_TYPENAME = 0x000000400,     // get type name
            SHGFI_ATTRIBUTES = 0x000000800,     // get attributes
            SHGFI_ICONLOCATION = 0x000001000,     // get icon location
            SHGFI_EXETYPE = 0x000002000,     // return exe type
            SHGFI_SYSICONINDEX = 0x000004000,     // get system icon index
            SHGFI_LINKOVERLAY = 0x000008000,     // put a link overlay on icon
            SHGFI_SELECTED = 0x000010000,     // show icon in selected state
            SHGFI_ATTR_SPECIFIED = 0x000020000,     // get only specified attributes
            /// <summary>
            /// LARGEICON is zero, so OR-ing it in changes nothing; large size is what you get when
            /// SMALLICON is absent.
            /// </summary>
            SHGFI_LARGEICON = 0x000000000,     // get large icon
            SHGFI_SMALLICON = 0x000000001,     // get small icon
            SHGFI_OPENICON = 0x000000002,     // get open icon
            SHGFI_SHELLICONSIZE = 0x000000004,     // get shell size icon
            SHGFI_PIDL = 0x000000008,     // pszPath is a pidl
            SHGFI_USEFILEATTRIBUTES = 0x000000010,     // use passed dwFileAttribute

        };

        /// <summary>
        /// Nested so the shell call and the icon release are reachable only from this helper.
        /// </summary>
        private class Win32
        {
            public const uint SHGFI_ICON = 0x100;
            public const uint SHGFI_LARGEICON = 0x0;    // 'Large icon
            public const uint SHGFI_SMALLICON = 0x1;    // 'Small icon

            // shell32.dll is not on this system: the Shell32 stand-in names the type as the shell would; no icon.
            public static IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags)
            {
                // Only szTypeName is written; hIcon keeps whatever the caller's struct held, and
                // the returned handle is always zero, so uFlags has no effect here.
                psfi.szTypeName = Shell32.Shell.TypeName(pszPath);
                return IntPtr.Zero;
            }

            /// <summary>
            /// Frees a native icon handle; GetFileIcon calls it after cloning so the managed Icon
            /// no longer needs the handle.
            /// </summary>
            [DllImport("User32")]
            public static extern bool DestroyIcon(IntPtr hIcon);
        }

        /// <summary>
        /// Returns the type name written into the struct; the returned handle plays no part in the
        /// result.
        /// </summary>
        public string GetTypeName(string filename)
        {
            string myTypeName = "";
            FileBrowserHelper.SHFILEINFO shfileinfo = new SHFILEINFO();
            IntPtr hImage = FileBrowserHelper.Win32.
                                SHGetFileInfo(filename, 0,
                                    ref shfileinfo, (uint)Marshal.SizeOf(shfileinfo), Convert.ToUInt32(FileBrowserHelper.SHGFI.SHGFI_TYPENAME));
            myTypeName = hImage.ToString();
            myTypeName = shfileinfo.szTypeName;
            return myTypeName;
        }

        /// <summary>
        /// Asks for a small icon and returns a managed copy, or null when building the icon fails.
        /// </summary>
        public Icon GetFileIcon(string filename)
        {
            FileBrowserHelper.SHFILEINFO shfileinfo = new SHFILEINFO();
            IntPtr hImage = FileBrowserHelper.Win32.
                                SHGetFileInfo(filename, 0,
                                    ref shfileinfo, (uint)Marshal.SizeOf(shfileinfo), Convert.ToUInt32(FileBrowserHelper.SHGFI.SHGFI_ICON) | Convert.ToUInt32(FileBrowserHelper.SHGFI.SHGFI_SMALLICON));

            Icon myIcon;
            
            try
            {
                // Clone makes an Icon that owns its own data, which is why the handle can be
                // destroyed right after.
                myIcon = (Icon)Icon.FromHandle(shfileinfo.hIcon).Clone();
                FileBrowserHelper.Win32.DestroyIcon(shfileinfo.hIcon);
            }
            catch
            {
                return null;
            }
            return myIcon;
        }

       

        /// <summary>
        /// Lowercases the name and tests substrings in order, so a match anywhere counts, not only
        /// at the end; e.g. "Brief.WPD" becomes "brief.wpd", skips ".doc", matches ".wpd" and
        /// returns ".wpd". Names with none of the patterns return null.
        /// </summary>
        public string GetBTFileExtension(string fileName)
        {
            string rtnValue = null;
            fileName = fileName.ToLower();
            if (fileName.IndexOf(".doc") > -1)
            {
                rtnValue = ".doc";
            }
            else if (fileName.IndexOf(".docx") > -1)
            {
                rtnValue = ".doc";
            }
            else if (fileName.IndexOf(".wpd") > -1)
            {
                rtnValue = ".wpd";
            }

            else if (fileName.IndexOf(".wp") > -1)
            {
                rtnValue = ".wpd";
            }

            return rtnValue;
        }

        /// <summary>
        /// Returns the text from the last dot to the end, dot included, or null when there is none;
        /// e.g. "report.final.txt" walks back "t","x","t" then "." and returns ".txt".
        /// </summary>
        public string GetExtensionFromFilename(string fileName)
        {
            string rtnValue = "";
            string txt = "";
            bool isFolder = true;

            // The loop stops at index 1, so a dot at index 0 is never seen: ".profile" returns
            // null, as does an empty string.
            for (int i = fileName.Length - 1; i > 0; i--)
            {
                txt = fileName.Substring(i, 1);
                if (txt == ".")
                {
                    isFolder = false;
                    rtnValue = txt + rtnValue;
                    break;
                }
                else
                {
                    rtnValue = txt + rtnValue;
                }
            }

            // isFolder is cleared only when a dot was found, so null signals "no extension".
            if (isFolder)
            {
                rtnValue = null;
            }

            return rtnValue;
        }

        /// <summary>
        /// Returns the text after the last backslash, or the whole string when there is none;
        /// "C:\docs\brief.doc" gives "brief.doc". Forward slashes are not treated as separators.
        /// </summary>
        public string GetFilename(string pathName)
        {
            string rtnValue = "";
            string fileName = "";
            bool loopHalt = false;
            int splitter = pathName.IndexOf("\\");

            if (splitter == -1)
            {
                rtnValue = pathName;
            }
            else
            {
                fileName = pathName;
                while (loopHalt == false)
                {
                    // Each pass drops everything up to and including the current backslash; a
                    // trailing backslash leaves an empty string, which is returned.
                    fileName = fileName.Substring(splitter + 1, fileName.Length - splitter - 1);
                    splitter = fileName.IndexOf("\\");
                    if (splitter == -1)
                    {
                        rtnValue = fileName;
                        break;
                    }
                }
            }

            return rtnValue;
        }

        /// <summary>
        /// Returns false if the attribute text contains "hidden", "system" or "temporary"; the
        /// match is case-sensitive, so the text must already be lowercase.
        /// </summary>
        public bool ShowThisFile(string fileAttributes)
        {
            bool rtnVal = true;

            // The three checks are independent, so any one word is enough to hide the file.
            if (fileAttributes.IndexOf("hidden", 0) > -1)
            {
                rtnVal = false;
            }

            if (fileAttributes.IndexOf("system", 0) > -1)
            {
                rtnVal = false;
            }

            if (fileAttributes.IndexOf("temporary", 0) > -1)
            {
                rtnVal = false;
            }

            return rtnVal;
        }

        /// <summary>
        /// Uses the same three words and rule as ShowThisFile, applied to folder attribute text.
        /// </summary>
        public bool ShowThisFolder(string folderAttributes)
        {
            bool rtnVal = true;
            if (folderAttributes.IndexOf("hidden", 0) > -1)
            {
                rtnVal = false;
            }

            if (folderAttributes.IndexOf("system", 0) > -1)
            {
                rtnVal = false;
            }

            if (folderAttributes.IndexOf("temporary", 0) > -1)
            {
                rtnVal = false;
            }
            return rtnVal;
        }

        /// <summary>
        /// Turns a byte size into whole minutes as a string, never below "1".
        /// </summary>
        public string CalculateTimeToIndex(long size)
        {
            //take size divide by 1024, multiply by number passed from registry, 
            decimal numerator = myRegistry.EstimatedTime;
            // size / 1024 is long division, so partial kilobytes are dropped before multiplying;
            // e.g. 204800 bytes with a rate of 0.5 gives 200 × 0.5 = 100, then 100 / 60 ≈ 1.67,
            // which rounds to "2".
            decimal rtnValDecimal = (size / 1024) * numerator;
            
            decimal unroundedReturnValue = rtnValDecimal / 60;

            // Decimal.Round with no mode rounds halves to even, so 2.5 becomes 2 and 3.5 becomes
            // 4.
            decimal roundedReturnValue = Decimal.Round(unroundedReturnValue, 0);
            int minutes = Convert.ToInt32(roundedReturnValue);

            // Files under 1 KB, or rates small enough to round to 0, still report one minute.
            if (minutes < 1)
            {
                minutes = 1;
            }

            string _minutes = minutes.ToString();
            return _minutes;
        }

        /// <summary>
        /// Returns the position of the first entry whose ToString equals the extension exactly
        /// (case-sensitive), or -1 when none does.
        /// </summary>
        public int GetImageIndex(ArrayList fileTypes, string extension)
        {
            int rtnVal = -1;
            for (int i = 0; i < fileTypes.Count; i++)
            {
                if (extension == fileTypes[i].ToString())
                {
                    rtnVal = i;
                    break;
                }
            }
            return rtnVal;
        }

        /// <summary>
        /// Builds a newline-separated tooltip; if reading any property throws, for example on a
        /// null creator, the catch leaves tip as "".
        /// </summary>
        public string BuildCollectionHover(IIndexCollection theCollection)
        {
            string tip = "";
            try
            {

                tip = "Name : "
                    + theCollection.Name
                    + "\n"
                    + "Creator : "
                    + theCollection.Creator.Name
                    + "\n"
                    + "Deleted Count : "
                    + theCollection.DeletedCount.ToString()
                    + "\n"
                    + "Document Count : "
                    + theCollection.DocumentCount.ToString()
                    + "\n"
                    + "Error Count : "
                    + theCollection.ErrorCount.ToString()
                    + "\n"
                    + "Last Index Date : "
                    + theCollection.LastIndexDate.ToString()
                    + "\n"
                    + "Modified Count : "
                    + theCollection.ModifiedCount.ToString()
                    + "\n"
                    + "New Count : "
                    + theCollection.NewCount.ToString();
            }
            catch
            {
            }
            return tip;
        }

        /// <summary>
        /// Same fields as the collection hover minus the last index date, in a different order and
        /// ending with a newline.
        /// </summary>
        public string BuildFolderHover(IIndexCollection theCollection)
        {
            string tip = "";
            try
            {

                tip = "Creator : "
                    + theCollection.Creator.Name
                    + "\n"
                    + "Name : "
                    + theCollection.Name
                    + "\n"
                    + "Document Count : "
                    + theCollection.DocumentCount.ToString()
                    + "\n"
                    + "Modified Count : "
                    + theCollection.ModifiedCount.ToString()
                    + "\n"
                    + "Deleted Count : "
                    + theCollection.DeletedCount.ToString()
                    + "\n"
                    + "New Count : "
                    + theCollection.NewCount.ToString()
                    + "\n"
                    + "Error Count : "
                    + theCollection.ErrorCount.ToString()
                    + "\n";
            }
            catch
            {
            }

            return tip;
        }


        /// <summary>
        /// Reads every property into locals before building the text, so a failure in any of them
        /// leaves the result "".
        /// </summary>
        public string BuildDocumentHover(IndexDocument theDocument)
        {
            string tip = "";
            try
            {
                string n = theDocument.Name;
                string s = theDocument.State.ToString();
                string a = theDocument.Author;
                string i = theDocument.Included.ToString();
                string c = theDocument.CreatedDate.ToString();
                string l = theDocument.LastIndexDate.ToString();
                string m = theDocument.ModifiedDate.ToString();


                tip = "Name : "
                    + n
                    + "\n"
                    + "Status : "
                    + s
                    + "\n"
                    + "Author : "
                    + a
                    + "\n"
                    + "Included : "
                    + i
                    + "\n"
                    + "Created Date : "
                    + c
                    + "\n"
                    + "Last Index Date : "
                    + l
                    + "\n"
                    + "Modified Date : "
                    + m;

            }
            catch
            {
            }

            return tip;
        }





        /// <summary>
        /// Called with null, it reloads m_FileSharePaths from WMI and returns false; called with a
        /// path, it reports whether that path exactly matches a cached share, ignoring case.
        /// </summary>
        public bool IsSharedFolder(string pathName)
        {

            string currentPath = "";
            // The cache is cleared before querying, so when the query throws
            // NotImplementedException the cache stays empty and every later lookup returns false.
            if (pathName == null)
            {
                m_FileSharePaths.Clear();
                ManagementObjectSearcher ourSearcher = new ManagementObjectSearcher("select * from win32_share");
                ManagementObjectCollection shares;
                // Under Mono WMI can't be queried: no shares, as BTPath does.
                try { shares = ourSearcher.Get(); } catch (NotImplementedException) { return false; }
                foreach (ManagementObject share in shares)
                {
                    try
                    {
                        // A share without a usable Path is skipped by the empty catch, so one bad
                        // entry does not stop the rest.
                        currentPath = share["Path"].ToString();
                        currentPath = currentPath.ToLower();
                        m_FileSharePaths.Add(currentPath);
                    }
                    catch{}
                }
                return false;
            }
            else
            {
                // Matching is whole-string, so "c:\data\" does not match a cached "c:\data".
                for (int counter = 0; counter < m_FileSharePaths.Count; counter++)
                {
                    if (pathName.ToLower() == m_FileSharePaths[counter].ToString())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns { folder count, file count }, and the folder count includes fullPath itself;
        /// with checkSubFolders false the result is { 1, files directly in fullPath }.
        /// </summary>
        public long[] GetFolderValues(string fullPath, bool checkSubFolders)
        {
            long fileCount = 0;
            // Starting at 1 counts this folder; each recursive result then adds its own subtree,
            // so a root with two subfolders gives 3.
            long folderCount = 1;

            long[] rtnVal = new long[2];

            if (checkSubFolders)
            {

                string[] folders = Directory.GetDirectories(fullPath);

                for (int i = 0; i < folders.Length; i++)
                {
                    // The recursive result temporarily reuses rtnVal; the final assignments below
                    // overwrite it with this level's totals.
                    rtnVal = GetFolderValues(folders[i].ToString(), true);
                    folderCount = folderCount + rtnVal[0];
                    fileCount = fileCount + rtnVal[1];

                }
            }

            // Only direct files are counted here; files in subfolders come from the recursive
            // sums, so a root with 1 file and two subfolders of 3 files each gives 7.
            fileCount = fileCount + Directory.GetFiles(fullPath).Length;

            rtnVal[0] = folderCount;
            rtnVal[1] = fileCount;
            return rtnVal;
        }
    }
}
