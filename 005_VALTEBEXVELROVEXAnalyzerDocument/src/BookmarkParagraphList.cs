namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <remarks>
	/// The purpose of this class is to keep track of all the locations within a given paragraph that
	/// have been marked with bookmarks.
	/// See the public function <see cref="GetAt"/> to see how a paragraph is added.
	/// </remarks>
	public class BookmarkParagraphList : VALTEBEX.VELROVEX.Analyzer.Common.LazyLoadList<BookmarkParagraph>
	{
		/// <summary>
		/// Like <see cref="ElementAt"/>, but adds a new paragraph when none is present.
		/// </summary>
		/// <param name="paragraphNum">Paragraph Number (0-based).</param>
		/// <returns>A BookmarkParagraph (either current or a new one added to the current list).</returns>
		public BookmarkParagraph GetAt( int paragraphNum )
		{
			BookmarkParagraph para = ElementAt( paragraphNum );
			if ( para != null )
				return para;

			para = new BookmarkParagraph();
				
			// Pads the list with nulls up to and including paragraphNum. For example, with Count 2
			// and paragraphNum 4, three nulls go in at positions 2 to 4 before the slot is filled.
			if ( paragraphNum >= Count )
				for ( int i = Count; i <= paragraphNum; ++i )
					Add( null );

			// The new paragraph replaces the null slot at paragraphNum, so later entries keep their
			// positions.
			this[paragraphNum] = para;
	
			return para;
		}
	}
}
