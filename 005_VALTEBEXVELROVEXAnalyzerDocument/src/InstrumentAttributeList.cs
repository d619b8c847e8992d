using System;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class InstrumentAttributeList : MainElementList
    {
        /// <summary>
        /// Provides access to individual attributes by index 
        /// </summary>
        public InstrumentAttribute this[int index]
        {
            get { return ItemAs<InstrumentAttribute>(index); }
        }

        /// <summary>
        /// Returns true when list contains an attribute of the specifiec type.
        /// </summary>
        public bool ContainsAttributeOfType(AttributeType type)
        {
            // Linear scan that stops at the first match; an empty list gives false.
            foreach (InstrumentAttribute item in this)
            {
                if (item.Type == type)
                {
                    return true;
                }
            }
            return false;
        }

        public override void InsertBookmarks()
        {
            // Each entry is cast to InstrumentAttribute, so a list holding any other element type
            // throws here.
            foreach (InstrumentAttribute attribute in this)
            {
                attribute.InsertBookmarks();

                // Insert the bookmarks for the Party jurisdiction, if any
                Party party = attribute as Party;
                if (party != null && party.PartyJurisdiction != null)
                {
                    party.PartyJurisdiction.InsertBookmarks();
                }
            }
        }
    }
}
