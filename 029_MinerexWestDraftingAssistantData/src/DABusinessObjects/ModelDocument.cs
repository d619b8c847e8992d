/*
 * Maps one document record, with its folder's type and path, between the local store and
 * serialised form; the DBColumnName attributes tie properties to columns, and the indexer lets
 * generic row code get and set fields by either property or column name.
 */
using System;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// A document row (Documents joined to its folder: FolderType, Path). ID is the empty string until read.
    /// </summary>
    [DataContract]
    class ModelDocument
    {
        private string _id = string.Empty;

        [DataMember, DBColumnName("ID")]
        public string ID { get { return _id; } set { _id = value ?? string.Empty; } }
        [DataMember, DBColumnName("DocName")]
        public string Name { get; set; }
        [DataMember, DBColumnName("FolderID")]
        public Guid FolderID { get; set; }
        [DataMember, DBColumnName("UpdateDateTime")]
        public DateTime UpdateDateTime { get; set; }
        [DataMember, DBColumnName("FolderType")]
        public int Type { get; set; }
        [DataMember, DBColumnName("Path")]
        public string Path { get; set; }
        /// <summary>
        /// UserID has neither attribute, so it is neither serialised nor mapped to a column, yet
        /// the indexer still reads and writes it.
        /// </summary>
        public string UserID { get; set; }

        [DataMember]
        public string DocExtension
        {
            // The extension is derived from Name on every read: "Brief.docx" gives ".docx", while
            // a name without a dot or a null Name gives the empty string.
            get { return System.IO.Path.GetExtension(Name ?? string.Empty); }
            // A value written here, for instance by deserialisation, is discarded, so the
            // extension always follows Name.
            set { }
        }

        public object this[string name]
        {
            get
            {
                switch (name)
                {
                    case "ID": return ID;
                    case "Name":
                    case "DocName": return Name;
                    case "FolderID": return FolderID;
                    case "UpdateDateTime": return UpdateDateTime;
                    case "Type":
                    case "FolderType": return Type;
                    case "Path": return Path;
                    case "UserID": return UserID;
                    default: return null;
                }
            }
            set
            {
                switch (name)
                {
                    // Convert.ToString turns a non-string key such as a Guid into text, and a null
                    // ends up as the empty string through the setter.
                    case "ID": ID = Convert.ToString(value); break;
                    case "Name":
                    case "DocName": Name = (string)value; break;
                    case "FolderID": FolderID = (Guid)value; break;
                    case "UpdateDateTime": UpdateDateTime = (DateTime)value; break;
                    case "Type":
                    case "FolderType": Type = Convert.ToInt32(value); break;
                    case "Path": Path = (string)value; break;
                    case "UserID": UserID = (string)value; break;
                }
            }
        }
    }
}
