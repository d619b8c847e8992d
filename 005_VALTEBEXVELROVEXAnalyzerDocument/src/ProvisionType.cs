using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Order matters only if values are stored or compared as numbers, and NORMAL is the default.
    /// </summary>
    public enum ProvisionType
    {
        NORMAL,         // an ordinary provision
        SIGNATURE,      // a signature block
        NOTICE,         // an envelope/address block
        RECITAL,
        FINAL_RECITAL,  // last entry in the numbered recitals list
        TOC,
        CP,
        INTRODUCTION,
        DEFINITION_SEC,
        TABLE,
        RESOLUTION,
        ORDER,
        HEADER,
        SUB_DOCUMENT,
        CAPTION,
        PT_FOOT,
        INVALID = NORMAL, UNKNOWN = NORMAL,
        Cell = TABLE, PT_TABLE = TABLE, PT_HDR = HEADER, HeaderProvision = HEADER, Header = HEADER, SubInstrumentHeader = HEADER, PT_CAPT = CAPTION, SubDocumentProvision = SUB_DOCUMENT, SubDocument = SUB_DOCUMENT
    }
}
