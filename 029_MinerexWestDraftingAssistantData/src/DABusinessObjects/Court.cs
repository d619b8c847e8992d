/*
 * Holds one court record: its general and local court names, source publication id and document
 * types. The record is mapped both to database columns and to data-contract serialization, and a
 * string indexer gets and sets the mapped scalar fields by name.
 */
using System;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;
using Minerex.West.Drafting.ServiceIntegration;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    [DataContract]
    class Court
    {
        /// <summary>
        /// Backing fields may hold null; each getter returns an empty string in that case.
        /// </summary>
        private string _generalCourt, _localCourt, _sourcepubid;
        [DataMember, DBColumnName("ID")]
        public Guid ID { get; set; }

        [DBColumnName("GeneralCourt")]
        [DataMember]
        public string General { 
            get { return _generalCourt ?? string.Empty; }
            set { _generalCourt = value; }
        }

        [DBColumnName("LocalCourt")]
        [DataMember]
        public string Local {
            get { return _localCourt ?? string.Empty; }
            set { _localCourt = value; }
        }

        [DataMember]
        public DocumentType[] DocTypes { get; set; }

        /// <summary>
        /// Has a column mapping but no DataMember attribute, so data-contract serialization leaves
        /// it out.
        /// </summary>
        [DBColumnName("SourcePubID")]
        public string SourcePubID {
            get { return _sourcepubid ?? string.Empty; }
            set { _sourcepubid = value; }
        }

        /// <summary>
        /// Gets or sets the value of a Court object by name.
        /// </summary>
        /// <param name="name">Name of the column mapped to database data.</param>
        /// <returns>Value of the Court object at the specified column.</returns>
        public object this[string name]
        {
            get
            {
                // Property and column names both work, e.g. "General" and "GeneralCourt" return
                // the same value; any other name, including DocTypes, returns null.
                switch (name)
                {
                    case "ID": return ID;
                    case "General":
                    case "GeneralCourt": return General;
                    case "Local":
                    case "LocalCourt": return Local;
                    case "SourcePubID": return SourcePubID;
                    default: return null;
                }
            }
            set
            {
                // Unknown names are ignored. ID needs a boxed Guid or the cast throws, while a
                // null string is stored and read back as empty.
                switch (name)
                {
                    case "ID": ID = (Guid)value; break;
                    case "General":
                    case "GeneralCourt": General = (string)value; break;
                    case "Local":
                    case "LocalCourt": Local = (string)value; break;
                    case "SourcePubID": SourcePubID = (string)value; break;
                }
            }
        }
    }

    [DataContract]
    class CourtList
    {
        [DataMember]
        public Court[] Courts { get; set; }
    }
}
