/*
 * Holds one document-type row tied to a court through CourtID: a Guid ID, a type, a category and
 * two rules identifiers. Properties carry column-name attributes. The string-keyed indexer
 * resolves both "DocType" and "Type" to the Type property, so rows can be filled by column name.
 */
using System;
using Minerex.West.DataAccess;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    internal class WLDocType
    {
        /// <summary>
        /// Null fields read back as empty strings through their getters.
        /// </summary>
        private string _type;
        private string _category;
        private string _keyRulesID;
        private string _rulesID;

        [DBColumnNameAttribute("ID")]
        public Guid ID { get; set; }
        [DBColumnNameAttribute("DocType")]
        public string Type
        {
            get { return _type ?? string.Empty; }
            set { _type = value; }
        }
        [DBColumnNameAttribute("Category")]
        public string Category
        {
            get { return _category ?? string.Empty; }
            set { _category = value; }
        }
        [DBColumnNameAttribute("KeyRulesDocID")]
        public string KeyRulesDocID
        {
            get { return _keyRulesID ?? string.Empty; }
            set { _keyRulesID = value; }
        }
        [DBColumnNameAttribute("CourtID")]
        public Guid CourtID { get; set; }
        [DBColumnNameAttribute("RulesID")]
        public string RulesID
        {
            get { return _rulesID ?? string.Empty; }
            set { _rulesID = value; }
        }
        /// <summary>
        /// Other keys return null on read and are ignored on write. For example, this["Name"] = x
        /// changes nothing.
        /// </summary>
        public object this[string name]
        {
            get
            {
                switch (name)
                {
                    case "ID": return ID;
                    case "Type":
                    case "DocType": return Type;
                    case "Category": return Category;
                    case "KeyRulesDocID": return KeyRulesDocID;
                    case "CourtID": return CourtID;
                    case "RulesID": return RulesID;
                }
                return null;
            }
            set
            {
                switch (name)
                {
                    // ID and CourtID need boxed Guid values; null or any other type throws on the
                    // cast.
                    case "ID": ID = (Guid)value; break;
                    case "Type":
                    case "DocType": Type = (string)value; break;
                    case "Category": Category = (string)value; break;
                    case "KeyRulesDocID": KeyRulesDocID = (string)value; break;
                    // CourtID can be read and set here.
                    case "CourtID": CourtID = (Guid)value; break;
                    case "RulesID": RulesID = (string)value; break;
                }
            }
        }
    }
}
