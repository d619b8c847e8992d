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
        TABLE = SUBINSTRUMENT
    }
}
