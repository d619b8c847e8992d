/*
 * Marks a document element as an instrument attribute by pairing an AttributeType with two flags
 * for a lawyer before or a law firm after it. The element-based constructor passes the source to
 * the base and retags its location as INSTR_ATTRIBUTE.
 */
using System;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class InstrumentAttribute : MainElement
    {
        private AttributeType m_type;
        private bool m_hasLawyerBefore;
        private bool m_hasLawFirmAfter;
        public AttributeType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public bool HasLawFirmAfter
        {
            get { return m_hasLawFirmAfter; }
            set { m_hasLawFirmAfter = value; }
        }

        public bool HasLawyerBefore
        {
            get { return m_hasLawyerBefore; }
            set { m_hasLawyerBefore = value; }
        }

        public InstrumentAttribute()
        {
            Type = AttributeType.Unknown;
        }

        public InstrumentAttribute(MainElement source, AttributeType type)
            : base(source)
        {
            Type = type;
            Location.Type = LocationType.INSTR_ATTRIBUTE;
        }

        /// <summary>
        /// Copies only the base element data, so Type and both flags keep this object's own values.
        /// </summary>
        public void CopyFrom(InstrumentAttribute source)
        {
            base.CopyFrom(source);
        }
    }
}
