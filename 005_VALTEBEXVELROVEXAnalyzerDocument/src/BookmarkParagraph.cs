/*
 * Collects, for one paragraph, the locations that received bookmarks and the elements whose
 * locations inserted them. InsertBookmarks hands the shared location list to each element's
 * location, which may add to it, and records the element only when that call returns true.
 */
using Configuration	= VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration;
using AnalyzerMode	= VALTEBEX.VELROVEX.Analyzer.Shared.AnalyzerMode;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class BookmarkParagraph
	{
		private LocationList	m_paraBookmarkedLocations;
		public LocationList BookmarkedLocations
		{
			get { return m_paraBookmarkedLocations; }
			set { m_paraBookmarkedLocations = value; }
		}

		private ElementList	m_paraBookmarkedElements;
		public ElementList BookmarkedElements
		{
			get { return m_paraBookmarkedElements; }
			set { m_paraBookmarkedElements = value; }
		}

		private bool			m_bookmarksInserted;
		public bool BookmarksInserted
		{
			get { return m_bookmarksInserted; }
			set { m_bookmarksInserted = value; }
		}
		
		/// <summary>
		/// Both lists start empty, and BookmarksInserted starts false; no code in this class sets
		/// it to true.
		/// </summary>
		public BookmarkParagraph()
		{
			m_paraBookmarkedLocations	= new LocationList();
			m_paraBookmarkedElements	= new ElementList();
			m_bookmarksInserted			= false;
		}

		/// <summary>Insert bookmarks into the element's location in this paragraph.</summary>
		/// <remarks>
		/// The element is recorded when its location reports that bookmarks were inserted.
		/// </remarks>
		public void InsertBookmarks( Element element )
		{
			if ( element.Location.InsertBookmarks( BookmarkedLocations ) )
				BookmarkedElements.Add( element );
		}
	}
}
