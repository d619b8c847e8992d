/*
 * Holds one document's stored columns together with upload-only details, and lets callers read and
 * write the stored columns by name. DBColumnNameAttribute ties each stored property to a column,
 * and the string indexer accepts either the property name or the column name. Parser fills these
 * objects from metadata. Path, PublishingStatus, JurisdictionalPaths and FileExtension carry
 * upload details and cannot be reached through the indexer.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Minerex.West.DataAccess;
using Minerex.West.Drafting.ServiceIntegration;
using Minerex.West.DraftingAssistant.Utilities;


namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    internal class Document
    {        
        /// <summary>
        /// These backing fields let the string getters return an empty string in place of null.
        /// ParentFolderID and UpdateDateTime have no backing field, so they default to Guid.Empty
        /// and DateTime.MinValue.
        /// </summary>
        private string _id;
        private string _name;
        private string _metadata;
        private string _fileExtension;

        #region properties
        [DBColumnNameAttribute("ID")]
        public string ID
        {
            get { return _id == null ? String.Empty : _id; }
            set { _id = value; }
        }
        [DBColumnNameAttribute("DocName")]
        public string Name
        {
            get { return _name == null ? String.Empty : _name; }
            set { _name = value; }
        }
        [DBColumnNameAttribute("FolderID")]
        public Guid ParentFolderID { get; set; }
        [DBColumnNameAttribute("Metadata")]
        public string Metadata
        {
            get { return _metadata == null ? String.Empty : _metadata; }
            set { _metadata = value; }
        }
        [DBColumnNameAttribute("UpdateDateTime")]
        public DateTime UpdateDateTime { get; set; }
        #endregion

        #region public properties
        // The following properties are used exclusively for the Doc Upload Page
        // and are not intended to be persisted to the DB.
        public String Path { get; set; }
        public WLContentStatus PublishingStatus { get; set; }        
        public List<String> JurisdictionalPaths { get; set; }
        public String FileExtension
        {
            get { return _fileExtension == null ? String.Empty : _fileExtension; }
            set { _fileExtension = value; }
        }
        #endregion


        /// <summary>
        /// Only the five stored columns can be reached here. Property and column names both work,
        /// so "DocName" and "Name" both read Name. Any other name reads as null.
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
                    case "DocName":
                        return Name;
                    case "ParentFolderID":
                    case "FolderID":
                        return ParentFolderID;
                    case "Metadata":
                        return Metadata;
                    case "UpdateDateTime":
                        return UpdateDateTime;
                    default:
                        return null;
                }
            }
            // Unknown names are ignored. Values are cast directly, so a value of the wrong type
            // throws InvalidCastException. A null for FolderID or UpdateDateTime throws
            // NullReferenceException when it is unboxed, while a null string is stored and later
            // read back as empty.
            set
            {
                switch (name)
                {
                    case "ID":
                        ID = (string)value;
                        break;
                    case "Name":
                    case "DocName":
                        Name = (string)value;
                        break;
                    case "ParentFolderID":
                    case "FolderID":
                        ParentFolderID = (Guid)value;
                        break;
                    case "Metadata":
                        Metadata = (string)value;
                        break;
                    case "UpdateDateTime":
                        UpdateDateTime = (DateTime)value;
                        break;
                    default:
                        break;
                }
            }
        }


    }
}
