/*
 * Source element kinds from UNKNOWN (0) to FileHeader (8), followed by alias names.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum SourceElementType
    {
        UNKNOWN,
        DOCUMENT,
        INSTRUMENT,
        SUBINSTRUMENT,
        PROVISION,
        SUBPROVISION,
        Address, NumerationNode, FileHeader,
        /// <summary>
        /// Many aliases collapse onto three values: TABLE, CdSection and Schedule are SUBINSTRUMENT
        /// (3); Clause and Section are PROVISION (4); Cd and Paragraph are SUBPROVISION (5).
        /// </summary>
        TABLE = SUBINSTRUMENT,
        Cd = SUBPROVISION, Paragraph = SUBPROVISION, CdSection = SUBINSTRUMENT, Clause = PROVISION, Section = PROVISION, Schedule = SUBINSTRUMENT,
        Document = DOCUMENT, Instrument = INSTRUMENT, SubInstrument = SUBINSTRUMENT, Provision = PROVISION, InstrumentAttribute = SUBPROVISION, EXTERNAL_OTHER = PROVISION, EXTERNAL_SCHEDULE = SUBPROVISION
    }
}
