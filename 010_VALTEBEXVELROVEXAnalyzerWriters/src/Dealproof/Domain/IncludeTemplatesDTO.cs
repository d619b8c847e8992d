/*
 * Describes one included-template reference with its analysis flag, two bookmarks, offsets kept as
 * strings, its location and a reference id.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof.Domain
{
    public class IncludeTemplatesDTO : BaseDealProofDTO
    {
        public string Analyzed { get; set; }
        public string Bookmark1 { get; set; }
        public string Bookmark1OffsetEnd { get; set; }
        public string Bookmark1OffsetStart { get; set; }
        public string Bookmark2 { get; set; }
        public string Location { get; set; }
        public string RefId { get; set; }
    }
}
