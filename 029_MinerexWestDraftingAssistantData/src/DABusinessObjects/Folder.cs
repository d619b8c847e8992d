/*
 * Maps one folder record between the local store and serialised form: the DBColumnName attributes
 * tie properties to columns, the DataMember attributes choose what is serialised, and the string
 * indexer lets generic row code read and write fields by name.
 */
using System;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// A folder row of the local store (Folders). Property and column names both work in the indexer.
    /// </summary>
    [DataContract]
    class Folder
    {
        [DataMember, DBColumnName("ID")]
        public Guid ID { get; set; }
        [DataMember, DBColumnName("FolderName")]
        public string Name { get; set; }
        [DataMember, DBColumnName("FolderType")]
        public int Type { get; set; }
        [DataMember, DBColumnName("ParentFolderID")]
        public Guid ParentFolderID { get; set; }
        [DataMember, DBColumnName("Path")]
        public string Path { get; set; }
        [DBColumnName("UserID")]
        public string UserID { get; set; }
        /// <summary>
        /// HasChildren has no column attribute and no indexer case, so the indexer returns null for
        /// it and cannot set it.
        /// </summary>
        [DataMember]
        public int HasChildren { get; set; }

        public object this[string name]
        {
            get
            {
                // Names are matched case-sensitively; any other name reads as null and is ignored
                // on write.
                switch (name)
                {
                    case "ID": return ID;
                    case "Name":
                    case "FolderName": return Name;
                    case "Type":
                    case "FolderType": return Type;
                    case "ParentFolderID": return ParentFolderID;
                    case "Path": return Path;
                    case "UserID": return UserID;
                    default: return null;
                }
            }
            set
            {
                switch (name)
                {
                    // A Guid case needs a boxed Guid: a string or a null value throws instead of
                    // being parsed.
                    case "ID": ID = (Guid)value; break;
                    case "Name":
                    case "FolderName": Name = (string)value; break;
                    case "Type":
                    // Convert.ToInt32 accepts any numeric type a reader returns, and turns null
                    // into 0.
                    case "FolderType": Type = Convert.ToInt32(value); break;
                    case "ParentFolderID": ParentFolderID = (Guid)value; break;
                    case "Path": Path = (string)value; break;
                    case "UserID": UserID = (string)value; break;
                }
            }
        }
    }
}
