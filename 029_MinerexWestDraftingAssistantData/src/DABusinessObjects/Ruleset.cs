/*
 * Maps one ruleset record, as read from the rules table joined to its document type, to properties
 * by column name, and offers a string indexer so generic row code can read and write the four
 * fields by that name.
 */
using System;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// A ruleset as SelectRulesetCmd reads it (Rules joined to its document type).
    /// </summary>
    [DataContract]
    class Ruleset
    {
        [DataMember, DBColumnName("ID")]
        public string ID { get; set; }
        [DataMember, DBColumnName("Rules")]
        public string Rules { get; set; }
        [DataMember, DBColumnName("KeyRulesDocID")]
        public string KeyRulesDocID { get; set; }
        [DataMember, DBColumnName("CourtID")]
        public Guid CourtID { get; set; }

        public object this[string name]
        {
            get
            {
                // The names are the column names, matched case-sensitively; any other name reads
                // as null and is ignored on write.
                switch (name)
                {
                    case "ID": return ID;
                    case "Rules": return Rules;
                    case "KeyRulesDocID": return KeyRulesDocID;
                    case "CourtID": return CourtID;
                    default: return null;
                }
            }
            set
            {
                switch (name)
                {
                    case "ID": ID = (string)value; break;
                    case "Rules": Rules = (string)value; break;
                    case "KeyRulesDocID": KeyRulesDocID = (string)value; break;
                    // CourtID needs a boxed Guid; a string or a null value throws.
                    case "CourtID": CourtID = (Guid)value; break;
                }
            }
        }
    }
}
