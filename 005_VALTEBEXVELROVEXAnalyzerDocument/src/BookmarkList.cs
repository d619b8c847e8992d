/*
 * Keeps bookmarks in a lazy-load list and sorts them in place with CompareBookmarks, leaving an
 * empty list untouched.
 */
using LazyLoadList	= VALTEBEX.VELROVEX.Analyzer.Common.LazyLoadList<VALTEBEX.VELROVEX.Analyzer.Document.Bookmark>;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class BookmarkList : LazyLoadList
	{
		public void SortBookmarks()
		{
			if ( Count > 0 )
			{
				Sort( new CompareBookmarks() );
			}
		}
	}
}
