/*
 * Orders bookmarks by paragraph, then by character offset, with nulls first. At an equal position,
 * a closer follows its own opener but precedes any other opener, and of two openers the one whose
 * closer lies later comes first, so outer ranges open before inner ones.
 */
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public sealed class CompareBookmarks : IComparer<Bookmark>
	{
		public int Compare( Bookmark left, Bookmark right )
		{
			if ( left == null && right == null )
				return 0;
			else if ( left == null )
				return -1;
			else if ( right == null )
				return 1;

			if ( left.OffsetParagraph < right.OffsetParagraph ) return -1;
			if ( left.OffsetParagraph > right.OffsetParagraph ) return 1;

			int diff = left.OffsetCharacter - right.OffsetCharacter;
			if ( diff != 0 )
				return diff;

			if ( left.IsCloser && right.IsOpener )
				return (left.Opener == right) ? 1 : -1;

			if ( left.IsOpener && right.IsCloser )
				return (left.Closer == right) ? -1 : 1;

			// Two openers at one position compare by their closers in reverse, and two closers
			// compare by their openers in reverse. When the partners also match, Location.Instance
			// decides, with the higher first for openers and the lower first for closers.
			if ( left.IsOpener )
			{
				if ( right.Closer.OffsetParagraph != left.Closer.OffsetParagraph )
					return (right.Closer.OffsetParagraph > left.Closer.OffsetParagraph) ? 1 : -1;
				if ( right.Closer.OffsetCharacter - left.Closer.OffsetCharacter != 0 )
					return right.Closer.OffsetCharacter - left.Closer.OffsetCharacter;
				else
					return (int)(right.BookmarkLocation.Instance - left.BookmarkLocation.Instance);
			}
			else
			{
				if ( right.Opener.OffsetParagraph != left.Opener.OffsetParagraph )
					return (right.Opener.OffsetParagraph > left.Opener.OffsetParagraph) ? 1 : -1;
				if ( right.Opener.OffsetCharacter - left.Opener.OffsetCharacter != 0 )
					return right.Opener.OffsetCharacter - left.Opener.OffsetCharacter;
				else
					return (int)(left.BookmarkLocation.Instance - right.BookmarkLocation.Instance);
			}
		}
	}
}
