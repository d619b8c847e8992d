/*
 * Collection of NoCount entries that takes all its behaviour from LazyLoadList unchanged.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Document;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class NoCountList : LazyLoadList<NoCount>
    {
        public NoCountList()
        {
        }
    }
}
