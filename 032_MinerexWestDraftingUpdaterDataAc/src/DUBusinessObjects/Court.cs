/*
 * Holds one court row whose properties carry their database column names, and a string indexer
 * that maps those same names onto the properties so generic data-access code can move values in
 * and out by name.
 */
using System;
using Minerex.West.DataAccess;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    /// <summary>
    /// A court row, found again by SourcePubID; the indexer reads and writes it by column name.
    /// </summary>
    internal class Court
    {
        [DBColumnNameAttribute("ID")]
        public Guid ID { get; set; }
        [DBColumnNameAttribute("GeneralCourt")]
        public string GeneralCourt { get; set; }
        [DBColumnNameAttribute("LocalCourt")]
        public string LocalCourt { get; set; }
        [DBColumnNameAttribute("SourcePubID")]
        public string SourcePubID { get; set; }
        [DBColumnNameAttribute("JurisdictionType")]
        public string JurisdictionType { get; set; }
        [DBColumnNameAttribute("JurisdictionTypeOrder")]
        public int JurisdictionTypeOrder { get; set; }

        public object this[string name]
        {
            get
            {
                // Names match case-sensitively; any other name returns null, so a misspelt column
                // reads as null instead of failing.
                switch (name)
                {
                    case "ID": return ID;
                    case "GeneralCourt": return GeneralCourt;
                    case "LocalCourt": return LocalCourt;
                    case "SourcePubID": return SourcePubID;
                    case "JurisdictionType": return JurisdictionType;
                    case "JurisdictionTypeOrder": return JurisdictionTypeOrder;
                }
                return null;
            }
            set
            {
                // Unknown names are ignored. Each cast must match exactly: ID takes only a boxed
                // Guid and JurisdictionTypeOrder only a boxed int, so a long, a DBNull or null
                // there throws, while the string columns accept null.
                switch (name)
                {
                    case "ID": ID = (Guid)value; break;
                    case "GeneralCourt": GeneralCourt = (string)value; break;
                    case "LocalCourt": LocalCourt = (string)value; break;
                    case "SourcePubID": SourcePubID = (string)value; break;
                    case "JurisdictionType": JurisdictionType = (string)value; break;
                    case "JurisdictionTypeOrder": JurisdictionTypeOrder = (int)value; break;
                }
            }
        }
    }
}
