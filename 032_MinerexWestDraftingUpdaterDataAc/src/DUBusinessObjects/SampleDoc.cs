/*
 * Holds one sample document row: identifiers and timestamps as strings, a parent folder Guid,
 * reference metadata text and a path. The string-keyed indexer accepts both the attribute column
 * names and the property names, so "DocName" and "Name" reach the same value. Path has neither a
 * column attribute nor an indexer case.
 */
using System;
using Minerex.West.DataAccess;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    internal class SampleDoc
    {
        /// <summary>
        /// Every string getter reads a null backing value as an empty string.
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
        [DBColumnNameAttribute("ReferenceMetadata")]
        public string ReferencesXml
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
        /// Aliases are stacked case labels, so this["FolderID"] and this["ParentFolderID"] return
        /// the same Guid. Unknown keys give null on read and are ignored on write.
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
                    case "ReferenceMetadata":
                    case "ReferencesXml": return ReferencesXml;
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
                    // A null assigned here reads back as an empty string through the getter.
                    case "ID": ID = (string)value; break;
                    case "DocName":
                    case "Name": Name = (string)value; break;
                    case "FolderID":
                    // The value must already be a boxed Guid; null or a Guid in string form fails
                    // the cast.
                    case "ParentFolderID": ParentFolderID = (Guid)value; break;
                    case "ReferenceMetadata":
                    case "ReferencesXml": ReferencesXml = (string)value; break;
                    case "UpdateDateTime": UpdateDateTime = (DateTime)value; break;
                    case "CreatedDateTime": CreatedDateTime = (string)value; break;
                    case "PublishedDateTime": PublishedDateTime = (string)value; break;
                }
            }
        }
    }
}
