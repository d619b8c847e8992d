/*
 * Holds one template row: ID, name, source publication ID and timestamps as strings, a parent
 * folder Guid and a path. Properties carry column-name attributes. The string-keyed indexer
 * answers to both those column names and the property names, so a row can be filled either from
 * columns or by property name.
 */
using System;
using Minerex.West.DataAccess;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    internal class Template
    {
        /// <summary>
        /// String getters turn null fields into empty strings.
        /// </summary>
        private string _id;
        private string _name;
        private string _SourcePubID;
        private string _CreatedDateTime;
        private string _PublishedDateTime;

        [DBColumnNameAttribute("ID")]
        public string ID
        {
            get { return _id ?? string.Empty; }
            set { _id = value; }
        }
        [DBColumnNameAttribute("DocName")]
        public string Name
        {
            get { return _name ?? string.Empty; }
            set { _name = value; }
        }
        [DBColumnNameAttribute("FolderID")]
        public Guid ParentFolderID { get; set; }
        [DBColumnNameAttribute("SourcePubID")]
        public string SourcePubID
        {
            get { return _SourcePubID ?? string.Empty; }
            set { _SourcePubID = value; }
        }
        [DBColumnNameAttribute("UpdateDateTime")]
        public DateTime UpdateDateTime { get; set; }
        [DBColumnNameAttribute("CreatedDateTime")]
        public string CreatedDateTime
        {
            get { return _CreatedDateTime ?? string.Empty; }
            set { _CreatedDateTime = value; }
        }
        [DBColumnNameAttribute("PublishedDateTime")]
        public string PublishedDateTime
        {
            get { return _PublishedDateTime ?? string.Empty; }
            set { _PublishedDateTime = value; }
        }

        public string Path { get; set; }

        /// <summary>
        /// Unknown keys read as null and are stored nowhere. Path has no case, so it can only be
        /// set through its property.
        /// </summary>
        public object this[string name]
        {
            get
            {
                switch (name)
                {
                    case "ID": return ID;
                    case "DocName":
                    case "Name": return Name;
                    case "FolderID":
                    case "ParentFolderID": return ParentFolderID;
                    case "SourcePubID": return SourcePubID;
                    case "UpdateDateTime": return UpdateDateTime;
                    case "CreatedDateTime": return CreatedDateTime;
                    case "PublishedDateTime": return PublishedDateTime;
                }
                return null;
            }
            set
            {
                switch (name)
                {
                    // A null assigned here reads back as an empty string.
                    case "ID": ID = (string)value; break;
                    case "DocName":
                    case "Name": Name = (string)value; break;
                    case "FolderID":
                    // The value must be a boxed Guid; null or a string throws on the cast.
                    case "ParentFolderID": ParentFolderID = (Guid)value; break;
                    case "SourcePubID": SourcePubID = (string)value; break;
                    case "UpdateDateTime": UpdateDateTime = (DateTime)value; break;
                    case "CreatedDateTime": CreatedDateTime = (string)value; break;
                    case "PublishedDateTime": PublishedDateTime = (string)value; break;
                }
            }
        }
    }
}
