using System;
using Configuration = VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration;
using AnalyzerMode	= VALTEBEX.VELROVEX.Analyzer.Shared.AnalyzerMode;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <remarks>
	/// Purpose: To count bookmarks (and number of bookmarked characters) inserted during editing.
	/// </remarks>
	public class BookmarkCounter
	{
		private LocationType[]			m_skipLocTypes;

		private int						m_noBookmarks;
		private int						m_noChars;

		public int NoBookmarks
		{
			get { return m_noBookmarks; }
		}

		public int NoChars
		{
			get { return m_noChars; }
		}
		
		public bool IsMsWord
		{
			get { return (Configuration.Configuration.Instance.Mode == AnalyzerMode.MsWord); }
		}

		/// <summary>
		/// The skip list is read in order and stops at the first LocationType.None, so entries
		/// after a None are ignored.
		/// </summary>
		public BookmarkCounter( LocationType[] skipLocTypes )
		{
			m_skipLocTypes = skipLocTypes;
		}

		/// <summary>
		/// Totals are reset on each call, so repeated calls do not add up. Always returns true.
		/// </summary>
		public bool Count( ref BookmarkList bookmarkList )
		{
			int x;

			m_noChars = m_noBookmarks = 0;

			// Filter out locations that have been told to skip
			foreach ( Bookmark loc in bookmarkList )
			{
				// Bookmarks marked DoNotBookmark keep their IsFilteredOut and Inner values from
				// earlier calls.
				if ( ! loc.DoNotBookmark )
				{
					loc.IsFilteredOut = false;
					loc.Inner		 = true;

					LocationType type = loc.BookmarkLocation.Type;

					foreach ( LocationType skip in m_skipLocTypes )
					{
						// None ends the list, so a list beginning with None filters nothing.
						if ( skip == LocationType.None )
							break;

						if ( skip == type )
						{
							loc.IsFilteredOut = true;
							break;
						}
					}
				}
			}

			// Filter "inner" sentence bookmarks, count individual bookmarks + count chars
			foreach ( Bookmark b in bookmarkList )
			{
				if ( ! b.IsFilteredOut && ! b.DoNotBookmark )
				{
					int any = 1;

					if ( IsMsWord && ! b.IsOpener )
						any = 0;

					// every bookmark is counted as a "1-part" bookmark
					any = 1;

					if ( any != 0 )
					{
						m_noBookmarks		+= any;

						x = b.BookmarkLocation.BookmarkCharLength;
						while ( any > 0 )
						{
							m_noChars			+= x;
							--any;
						}
					}
				}

				// Add +1 for flags
				if ( b.IsOpener && b.IsFlagged )
				{
					++m_noBookmarks;
					m_noChars += b.BookmarkLocation.BookmarkErrFlagCharLength;
				}
			}

			return true;
		}
	}
}
