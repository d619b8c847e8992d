using System;
using System.Linq;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class Party : InstrumentAttribute
    {
        private MainElement m_partyJurisdiction;
        // Corresponds to the title prior to enumeration in the document:
        // [Party] (each, etc)  v.   [Party] (each, etc)

        /// <summary>
        /// Provides access to Party jurisdiction from Document
        /// </summary>
        public MainElement PartyJurisdiction { get { return m_partyJurisdiction; } }

        /// <summary>
        /// Leaves the jurisdiction null; InsertBookmarks in the list checks for that.
        /// </summary>
        public Party()
        {}

        public Party(MainElement source, MainElement jurisdiction)
            : base(source, AttributeType.Party)
        {
            // A null jurisdiction is allowed and leaves PartyJurisdiction null.
            if (jurisdiction != null)
            {
                // Held as its own element with the instrument-attribute location type.
                m_partyJurisdiction = new MainElement(jurisdiction);
                m_partyJurisdiction.Location.Type = LocationType.INSTR_ATTRIBUTE;
            }
        }

        /// <summary>
        /// The jurisdiction is not copied from source.
        /// </summary>
        public void CopyFrom(Party source)
        {
            base.CopyFrom(source);
        }
    }
}
