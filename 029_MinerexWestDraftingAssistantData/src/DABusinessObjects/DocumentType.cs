/*
 * Data-contract record for a document type whose properties carry DBColumnName attributes naming
 * their database columns. The four string properties never return null: each getter swaps a null
 * backing field for an empty string, while the setters store whatever they are given. A string
 * indexer reaches the same values through either the property name or the column name, so generic
 * code can read or write fields by key. CourtID has no DataMember attribute and no indexer case,
 * so it is neither serialized nor reachable by key.
 */
using System;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    [DataContract]
    class DocumentType
    {
        // Variable to hold the document type.
        private string _name;
        // Variable to hold the category.
        private string _category;
        /// <summary>
        /// Backing fields may hold null; only the property getters turn that into an empty string.
        /// </summary>
        private string _keyRuleID;
        private string _daRuleID;
        /// <summary>
        /// DBColumnName: ID
        /// </summary>
        [DataMember]
        [DBColumnName("ID")]
        public System.Guid ID { get; set; }

        /// <summary>
        /// DBColumnName: DocType
        /// </summary>
        [DataMember]
        [DBColumnName("DocType")]
        public String Name
        {
            // With null coalesced here, a serializer reading this getter writes an empty string
            // instead of a null name.
            get { return _name ?? string.Empty; }
            set { _name = value; }
        }

        /// <summary>
        /// DBColumnName: Category
        /// </summary>
        [DataMember]
        [DBColumnName("Category")]
        public string Category
        {
            get { return _category ?? string.Empty; }
            set { _category = value; }
        }
        /// <summary>
        /// DBColumnName: KeyRulesDocID
        /// </summary>
        [DataMember]
        [DBColumnName("KeyRulesDocID")]
        public string KeyRulesID
        {
            get { return _keyRuleID ?? string.Empty; }
            set { _keyRuleID = value; }
        }
        /// <summary>
        /// DBColumnName: RulesID
        /// </summary>
        [DataMember]
        [DBColumnName("RulesID")]
        public string DraftingRulesID
        {
            get { return _daRuleID ?? string.Empty; }
            set { _daRuleID = value; }
        }
        /// <summary>
        /// DBColumnName: CourtID
        /// </summary>
        [DBColumnName("CourtID")]
        public System.Guid CourtID { get; set; }

        //indexer
        public object this[string name]
        {
            get
            {
                // Keys are case-sensitive. Each value answers to its property name and its column
                // name, and Name also answers to "Type"; for example, this["KeyRulesDocID"] and
                // this["KeyRulesID"] both return KeyRulesID.
                switch (name)
                {
                    case "ID":
                        return ID;
                    case "Name":
                    case "Type":
                    case "DocType":
                        {
                            return Name;
                        }
                    case "Category":
                        {
                            return Category;
                        }

                    case "KeyRulesID":
                    case "KeyRulesDocID":
                        {
                            return KeyRulesID;
                        }
                    case "DraftingRulesID":
                    case "RulesID":
                        {
                            return DraftingRulesID;
                        }
                    // Unknown keys return null instead of throwing, including "CourtID" and
                    // differently cased keys such as "id".
                    default:
                        return null;
                }
            }
            set
            {
                switch (name)
                {
                    case "ID":
                        {
                            // The unbox throws when value is null or not a Guid; for example,
                            // assigning the string form of a Guid fails.
                            ID = (Guid)value;
                            break;
                        }
                    case "Name":
                    case "Type":
                    case "DocType":
                        {
                            // A null value passes the cast and is stored, so Name then reads back
                            // as an empty string; a non-string value throws InvalidCastException.
                            Name = (string)value;
                            break;
                        }
                    case "Category":
                        {
                            Category = (string)value;
                            break;
                        }
                    case "KeyRulesID":
                    case "KeyRulesDocID":
                        {
                            KeyRulesID =  (string)value;
                            break;
                        }
                    case "DraftingRulesID":
                    // With no default case, setting an unknown key, including "CourtID", is
                    // silently ignored.
                    case "RulesID" :
                        {
                            DraftingRulesID = (string)value;
                            break;
                        }
                }
            }
        }
    }
}
