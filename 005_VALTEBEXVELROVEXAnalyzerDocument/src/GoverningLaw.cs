/*
 * Specializes InstrumentAttribute by passing AttributeType.GoverningLaw to the base constructor
 * when built from a MainElement.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class GoverningLaw : InstrumentAttribute
    {
        public GoverningLaw()
        {
        }

        public GoverningLaw(MainElement source)
            : base(source, AttributeType.GoverningLaw)
        {
        }

        /// <summary>
        /// Adds no fields of its own, so copying is left entirely to the base class.
        /// </summary>
        public void CopyFrom(GoverningLaw source)
            => base.CopyFrom(source);
    }
}
