/*
 * Holds one jurisdiction record made up of an ID, a name and an update time. The same three values
 * can also be read and written through a string-keyed indexer, so code can reach them by column
 * name. The DBColumnName attributes use the same names as the indexer keys.
 */
using System;
using Minerex.West.DataAccess;

namespace Minerex.West.Drafting.ServiceIntegration
{
    public class Jurisdiction
    {
        #region Private data
         /// <summary>
         /// Backing field for JurisdictionName. It may hold null, but the getter turns null into an
         /// empty string.
         /// </summary>
         private string _name = null;
        #endregion

        #region Properties

        [DBColumnName("ID")]
        public Guid ID
        { get; set; }

        [DBColumnName("JurisdictionName")]
        public string JurisdictionName
        {
            get { return _name ?? string.Empty; }
            set { _name = value; }
        }
        [DBColumnName("UpdateDateTime")]
        public DateTime UpdateDateTime
        { get; set; }

        /// <summary>
        /// Keys are matched exactly and case-sensitively. The getter returns null for any other
        /// key, and the setter silently ignores it.
        /// </summary>
        public object this[string name]
        {
            get
            {
                switch(name)
                {
                    case "ID":
                        return (Guid)ID;
                    case "JurisdictionName":
                        return (string)JurisdictionName;
                    case "UpdateDateTime":
                        return (DateTime)UpdateDateTime;
                    default:
                        break;
                }
                return null;
            }

            set
            {
                switch (name)
                {
                    case "ID":
                        // These are unboxing casts. A value of the wrong type throws, and null
                        // throws for ID and UpdateDateTime. Only JurisdictionName accepts null,
                        // which then reads back as an empty string.
                        ID = (Guid)value;
                        break;
                    case "JurisdictionName":
                        JurisdictionName = (string)value;
                        break;
                    case "UpdateDateTime":
                        UpdateDateTime = (DateTime)value;
                        break;
                    default:
                        break;
                }
            }

        }
        #endregion
    }
}
