/*
 * Models spans of document character positions, linked in creation order, for endnote references,
 * footnote references and fields, plus a separate record for headers and footers. A constructor
 * given a previous segment sets that segment's Next to the new one, so building in document order
 * gives a forward chain. Segments compare as equal when they overlap and otherwise order by start.
 * Endnotes, footnotes, headers and footers take numbers from static counters that start at 0 and
 * are shared by all instances.
 */
using System;

using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.FfcWom2003 {
	// ------ SEGM -------------
	internal class SEGM : IComparable
	{
		internal SEGM( Word.Range theRange ) : this( theRange, null ) {}
		/// <summary>
		/// Copies only the range's start and end, so later changes to the range do not move the
		/// segment.
		/// </summary>
		internal SEGM( Word.Range theRange, SEGM thePrev )
			: this( theRange.Start, theRange.End, thePrev ) {}
		internal SEGM( SEGM theSegm ) : this( theSegm, null ) {}
		internal SEGM( SEGM theSegm, SEGM thePrev )
			: this( theSegm.myStart, theSegm.myEnd, thePrev ) {}
		internal SEGM( int theStart, int theEnd ) : this( theStart, theEnd, null ) {}
		/// <summary>
		/// If the previous segment already had a Next, this segment replaces it.
		/// </summary>
		internal SEGM( int theStart, int theEnd, SEGM thePrev ) {
			Logger.Write( LogLevel.eExtremeDebug, "prev segm: {0}", thePrev );
			myStart = theStart;
			myEnd = theEnd;
			myPrev = thePrev;
			if ( myPrev != null )
				myPrev.myNext = this;
		}

		internal int Start { get {return myStart;} set {myStart = value;} }
		internal int End { get {return myEnd;} set {myEnd = value;} }
		internal SEGM Next { get {return myNext;} }
		internal SEGM Prev { get {return myPrev;} }

		internal void SelectMe( Word.Range theRange )
		{
			// Works on a duplicate so the caller's range keeps its bounds.
			Word.Range r = theRange.Duplicate;
			r.Start = Start;
			r.End = End;
			r.Select();
		}

		// Two segments are considered equal if they are overlapped, otherwise
		// the result of comparison is their difference
		public virtual int CompareTo( Object theObj ) {
			// Example: 5-10 against 8-12 gives 0, while 5-10 against 10-12 gives -5, because
			// touching ends do not overlap. An argument that is not a SEGM fails the cast.
			SEGM that = ( SEGM ) theObj;
			return IsOverlapedWith( that ) ? 0 : myStart - that.myStart;
		}
		public override int GetHashCode() {
			return myStart.GetHashCode() ^ myEnd.GetHashCode();
		}
		/// <summary>
		/// Equality follows CompareTo, so overlapping segments count as equal even when their
		/// bounds differ.
		/// </summary>
		public override bool Equals( object o ) {
			return CompareTo( o ) == 0;
		}
		internal bool IsEmpty {get {return myStart == myEnd;}}
		internal bool IsIncludedIn( SEGM other ) {
			return Start >= other.Start && End <= other.End;
		}

		/// <summary>
		/// True when this segment starts inside the other, ends inside it, or covers it. An empty
		/// other counts as covered when it lies at or after this start and before this end, so 5-10
		/// overlaps 7-7.
		/// </summary>
		private bool IsOverlapedWith( SEGM theOther ) {
			return myStart >= theOther.myStart && myStart <  theOther.myEnd ||
				   myEnd > theOther.myStart && myEnd <= theOther.myEnd ||
				   myStart <= theOther.myStart &&
				   ( theOther.myStart == theOther.myEnd && myEnd > theOther.myStart ||
					 theOther.myStart != theOther.myEnd && myEnd >= theOther.myEnd );
		}

		public override string ToString() { return string.Format( "{0}-{1}", myStart, myEnd ); }
		#region ---------- PROPERTIES ----------
		private int myStart, myEnd;
		private SEGM myNext;
		private SEGM myPrev;
		#endregion
	}

	//------ EDN -------------
	internal class EDN : SEGM
	{
		internal Word.Range Range;
		internal int No;

		/// <summary>
		/// The segment spans the reference mark, while Range holds the endnote text.
		/// </summary>
		internal EDN( Word.Endnote theEndnote, EDN thePrev )
			: base( theEndnote.Reference, thePrev )
		{
			Range = theEndnote.Range;
			No = Counter++;
			Logger.Write( LogLevel.eExtremeDebug, "Endnote: {0}", this );
		}

		public override string ToString() { return string.Format( "Endnote# {0}: {1}, ref: {2}",
			No, WordHandle.ToString( Range ), base.ToString() ); }

		private static int Counter = 0;
	}

	//------ FTN -------------
	internal class FTN : SEGM
	{
		internal Word.Range Range;
		internal int No;

		internal FTN( Word.Footnote theFootnote, FTN thePrev )
			: base( theFootnote.Reference, thePrev )
		{
			Range = theFootnote.Range;
			No = Counter++;
			Logger.Write( LogLevel.eExtremeDebug, "Footnote: {0}", this );
		}

		public override string ToString() { return string.Format( "Footnote# {0}: {1}, ref: {2}",
			No, WordHandle.ToString( Range ), base.ToString() ); }

		private static int Counter = 0;
	}

	//------- HDD --------
	internal class HDD
	{
		internal Word.Range Range;
		internal Word.PageNumbers PageNumbs;
		internal bool IsHeader;
		internal int No;

		internal HDD( bool theIsHeader, Word.HeaderFooter theHeadFoot ) {
			IsHeader = theIsHeader;
			Range = theHeadFoot.Range;
			PageNumbs = theHeadFoot.PageNumbers;
			// Headers and footers are numbered separately, each from 0.
			No = IsHeader ? ourHeaderCounter ++ : ourFooterCounter++;
			Logger.Write( LogLevel.eExtremeDebug, "Created {0}", this );
		}

		public override string ToString() { return string.Format( "{0}# {1}: {2}. {3}",
			IsHeader ? "Header" : "Footer", No, WordHandle.ToString( Range ),
			WordHandle.ToString( PageNumbs ) ); }

		private static int ourHeaderCounter = 0;
		private static int ourFooterCounter = 0;
	}

	//------ FIELD -------------
	internal class FIELD : SEGM
	{
		internal SEGM ResultSegm;
		internal string CodeText;
		internal string ResultText;
		internal Word.WdFieldType Type;
		internal Word.WdFieldKind Kind;

		/// <summary>
		/// Parses CodeText again on every read.
		/// </summary>
		internal Symbol Symbol { get { return new Symbol( new FieldCode( CodeText ) ); } }

		internal FIELD( Word.Field theField, FIELD thePrev )
			: base( theField.Code, thePrev )
		{
			// Moves the start one position before the start of the code range, so the segment
			// begins one character ahead of the code text.
			Start--;
			Type = theField.Type;
			Kind = theField.Kind;
			Logger.Write( LogLevel.eExtremeDebug, "Field of type: {0}, kind: {1}", Type, Kind );
			CodeText = theField.Code.Text;
			// Cold fields have no result, so the result segment is empty at the code's end and the
			// result text is empty.
			if ( Kind == Word.WdFieldKind.wdFieldKindCold ) {
				ResultSegm = new SEGM( End, End ); ResultText = "";
			} else {
				Word.Range r = theField.Result;
				ResultSegm = new SEGM( r.Start, r.End );
				ResultText = r.Text; if ( ResultText == null ) ResultText = "";
			}
			Logger.Write( LogLevel.eExtremeDebug, "Field in the doc: {0}", this );
		}

		public override string ToString() { return string.Format(
			"Code: {0}({1}), Result: {2}({3}), f.type: {4}, f.kind: {5}",
			base.ToString(), CodeText, ResultSegm, ResultText, Type, Kind ); }
	}

}
