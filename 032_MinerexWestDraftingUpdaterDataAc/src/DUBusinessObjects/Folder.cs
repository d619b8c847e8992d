/*
 * Holds one folder row, with DBColumnNameAttribute tying each stored property to a column. A
 * parent reference and a jurisdiction ID are kept only in memory. The string indexer reads and
 * writes the stored columns by either property name or column name.
 */
using System;

using Minerex.West.DataAccess;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    internal class Folder
    {
        private String _folderName;
        private String _path;

        #region Properties

        [DBColumnNameAttribute("ID")]
        public Guid ID { get; set; }
        [DBColumnNameAttribute("FolderName")]
        public String Name
        {
            get { return _folderName; }
            set
            {
                // The setter keeps at most 200 characters. A 250-character name is stored as its
                // first 200 characters, and a name of exactly 200 characters is kept whole.
                _folderName = value;
                //Truncate it
                if (_folderName.Length > 200)
                {
                    _folderName = _folderName.Substring(0, 200);
                }
            }
        }
        [DBColumnNameAttribute("FolderType")]
        public Int32 Type { get; set; }
        [DBColumnNameAttribute("ParentFolderID")]
        public Guid ParentFolderID { get; set; }
        [DBColumnNameAttribute("Path")]
        public String Path
        {
            get { return _path; }
            set { _path = value; }
        }

        #endregion

        /// <summary>
        /// ParentFolder and JurisdictionID have no column attribute and cannot be reached through
        /// the indexer. ParentFolderID is the stored link to the parent.
        /// </summary>
        public Folder ParentFolder {get;set;}

        public Guid JurisdictionID { get; set;}


        #region item access (may not be necessary to explicitly implement this)
        /// <summary>
        /// Aliases map both "FolderName" and "Name" to Name, and both "FolderType" and "Type" to
        /// Type. Any other name reads as null.
        /// </summary>
        public object this[string name]
        {
            get
            {
                switch (name)
                {
                    case "ID":
                        return ID;
                    case "Name":
                    case "FolderName":
                        return Name;
                    case "Type":
                    case "FolderType":
                        return Type;
                    case "ParentFolderID":
                        return ParentFolderID;
                    case "Path":
                        return Path;
                    default:
                        return null;
                }
            }
            // Writes to Name go through its setter, so names set through the indexer are truncated
            // as well. Unknown names are ignored. Unboxing needs the exact type, so a boxed long
            // passed for Type throws InvalidCastException.
            set
            {
                switch (name)
                {
                    case "ID":
                        ID = (Guid)value;
                        break;
                    case "Name":
                    case "FolderName":
                        Name = (String)value;
                        break;
                    case "Type":
                    case "FolderType":
                        Type = (Int32)value;
                        break;
                    case "ParentFolderID":
                        ParentFolderID = (Guid)value;
                        break;
                    case "Path":
                        Path = (String)value;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion


    }// end: class - Folder

}// end: namespace
