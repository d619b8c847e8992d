/*
 * Holds the display fields of one local document for a COM-visible, remotable list. Both
 * constructors split a full path into a file name and its containing directory, then pass
 * everything to Initialize. Metadata is kept as strings, so dates and size arrive already
 * formatted by the caller.
 */
using System;
using System.IO;
using System.Data;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class LocalDocDisplayItem : MarshalByRefObject
    {
        private int _index;
        private string _fileName;
        private string _fullname;
        private string _filePath;
        private string _author;
        private string _modDate;
        private string _createDate;
        private string _size;
        private string _owner;
        private bool _available;

        public string FilePath
        {
            get { return _filePath; }
        }

        public string Author
        {
            get { return _author; }
        }

        public string Owner
        {
            get { return _owner; }
        }

        public string ModifiedDate
        {
            get { return _modDate; }
        }

        public string CreatedDate
        {
            get { return _createDate; }
        }

        public string Size
        {
            get { return _size; }
        }

        public string FullName
        {
            get { return _fullname; }
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public bool Available
        {
            get { return _available; }
        }

        /// <summary>
        /// Builds from a DataRow whose name, author, owner, moddate, createdate and size columns
        /// must all hold strings; a DBNull or any other type makes the cast throw.
        /// </summary>
        public LocalDocDisplayItem(int index, DataRow data)
        {
            string name = (string) data["name"];
            string file = Path.GetFileName(name);
            // Cuts off the file name and the separator before it: C:\docs\a.doc gives file a.doc
            // and path C:\docs. The name must contain a directory part for the length to stay
            // valid.
            string path = name.Substring(0, name.Length - file.Length - 1);
            _fullname = name;
            Initialize(index, file, path, (string)data["author"], (string)data["owner"],
                (string)data["moddate"], (string)data["createdate"], (string)data["size"]);
        }

        public LocalDocDisplayItem(int index, string file, string author, string owner, string modified, string created, string sz)
        {
            string filename = Path.GetFileName(file);
            // Splits at the last platform separator, so file must contain one; with none,
            // LastIndexOf returns -1 and Substring throws.
            string path = file.Substring(0, file.LastIndexOf(Path.DirectorySeparatorChar));
            _fullname = file;
            Initialize(index, filename, path, author, owner, modified, created, sz);
        }

        private void Initialize(int index, string filename, string filepath, string author, string owner,
            string mod_date, string created_date, string size)
        {
            _fileName = filename;
            _filePath = filepath;
            _author = author;
            _owner = owner;
            _modDate = mod_date;
            _createDate = created_date;
            _size = size;
            _index = index;
            _available = true;
        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so a remote client's reference is not
        /// reclaimed by lease timeout.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
