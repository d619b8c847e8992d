using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Ordered from the whole document down to a subprovision; UNKNOWN is the default.
    /// </summary>
    public enum SourceElementType
    {
        UNKNOWN,
        DOCUMENT,
        INSTRUMENT,
        SUBINSTRUMENT,
        PROVISION,
        SUBPROVISION,
        Address, EXTERNAL_OTHER, EXTERNAL_SCHEDULE, NumerationNode, FileHeader,
        TABLE = SUBINSTRUMENT,
        Cd = SUBPROVISION, Paragraph = SUBPROVISION, CdSection = PROVISION, Clause = PROVISION, Section = PROVISION, Schedule = SUBINSTRUMENT,
        Document = DOCUMENT, Instrument = INSTRUMENT, SubInstrument = SUBINSTRUMENT, Provision = PROVISION, InstrumentAttribute = SUBPROVISION
    }
}
