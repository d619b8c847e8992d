/*
 * Holds one ruleset row: ID, source publication ID, timestamps and rule text as strings, plus an
 * update time. It also carries links to its jurisdiction, court, document types and publishing
 * status. The attribute-tagged properties pair each value with a column name, and the string-keyed
 * indexer reads or writes those same six values by that name.
 */
using System;
using System.Collections.Generic;
using Minerex.West.DataAccess;
using Minerex.West.Drafting.ServiceIntegration;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    internal class Ruleset
    {
        /// <summary>
        /// Backing fields may hold null, but each string getter returns an empty string instead, so
        /// readers never see null.
        /// </summary>
        private string _id;
        private string _SourcePubID;
        private string _CreatedDateTime;
        private string _PublishedDateTime;
        private string _rules;

        #region Properties

        [DBColumnNameAttribute("ID")]
        public string ID
        {
            get { return _id ?? string.Empty; }
            set { _id = value; }
        }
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
        [DBColumnNameAttribute("Rules")]
        public string Rules
        {
            get { return _rules ?? string.Empty; }
            set { _rules = value; }
        }
        /// <summary>
        /// These four properties have no column attribute and no indexer case, so they cannot be
        /// reached by name.
        /// </summary>
        public Jurisdiction Jurisdiction { get; set; }
        public Court Court { get; set; }
        public List<WLDocType> WLDocTypes { get; set; }

        public WLContentStatus PublishingStatus { get; set; }

        /// <summary>
        /// Keys are the column names. The getter returns null for any other key, and the setter
        /// ignores it. For example, setting "ID" to null and reading it back gives an empty string.
        /// </summary>
        public object this[string name]
        {
            get
            {
                switch (name)
                {
                    case "ID": return ID;
                    case "SourcePubID": return SourcePubID;
                    case "UpdateDateTime": return UpdateDateTime;
                    case "CreatedDateTime": return CreatedDateTime;
                    case "PublishedDateTime": return PublishedDateTime;
                    case "Rules": return Rules;
                }
                return null;
            }
            set
            {
                switch (name)
                {
                    case "ID": ID = (string)value; break;
                    case "SourcePubID": SourcePubID = (string)value; break;
                    // Unboxing null or a non-DateTime value throws here, while the string cases
                    // accept null.
                    case "UpdateDateTime": UpdateDateTime = (DateTime)value; break;
                    case "CreatedDateTime": CreatedDateTime = (string)value; break;
                    case "PublishedDateTime": PublishedDateTime = (string)value; break;
                    case "Rules": Rules = (string)value; break;
                }
            }
        }

        #endregion
    }
}
