/*
 * Represents an authoring lawyer attribute; the element-based constructors tag it AuthoringLawyer,
 * and IsEndingEsqLawyer is set by the two-argument constructor or CopyFrom.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class Lawyer : InstrumentAttribute
    {
        public bool IsEndingEsqLawyer { get; set; }

        public Lawyer()
        { }

        public Lawyer(MainElement source, bool isEndingEsq)
            : base(source, AttributeType.AuthoringLawyer)
        {
            IsEndingEsqLawyer = isEndingEsq;
        }

        /// <summary>
        /// Leaves IsEndingEsqLawyer false.
        /// </summary>
        public Lawyer(MainElement source)
            : base(source, AttributeType.AuthoringLawyer)
        {}

        public void CopyFrom(Lawyer source)
        {
            base.CopyFrom(source);
            IsEndingEsqLawyer = source.IsEndingEsqLawyer;
        }
    }
}
