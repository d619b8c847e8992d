/*
 * Represents an authoring law firm attribute that holds its own list of lawyer attributes, which
 * both constructors create empty.
 */
using System.Linq;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class LawFirm : InstrumentAttribute
    {
        private InstrumentAttributeList m_lawyers;

        /// <summary>
        /// Provides access to lawyers from the Document.
        /// </summary>
        public InstrumentAttributeList Lawyers { get { return m_lawyers; } }

        public LawFirm()
        {
            m_lawyers = new InstrumentAttributeList();
        }

        public LawFirm(MainElement source)
            : base(source, AttributeType.AuthoringLawFirm)
        {
            m_lawyers = new InstrumentAttributeList();
        }

        /// <summary>
        /// Copies only the base attribute data, so the lawyer list is neither copied nor replaced.
        /// </summary>
        public void CopyFrom(LawFirm source)
        {
            base.CopyFrom(source);
        }
    }
}
