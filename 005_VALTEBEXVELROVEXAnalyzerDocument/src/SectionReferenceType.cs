/*
 * Section reference kinds numbered 0 to 8; Unknown (0) is the default.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum SectionReferenceType 
    {
        Unknown, ProvAbsolute, RelativeProvision, AttachAbsolute, AttachRelative, AttachSingle, ParaRelative, SentenceRelative, XDoc
    };
}
