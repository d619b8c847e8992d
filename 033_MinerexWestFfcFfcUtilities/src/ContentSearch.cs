using System;
using System.Collections;
using System.Text;
using Minerex.West.Common.Events;

namespace Minerex.West.Ffc.FfcUtilities {
	/// <summary>
	/// Contains utilities to search within large text content.
	/// It is capable either to return true if a line is found among others,
	/// or to move a certain position either forth or back, until the exact
	/// content specified is hit. This content can consist of multiple words
	/// counted one-by-one. Delimiters are not significant.
	/// </summary>
	public class ContentSearch
	{
		private ArrayList myContent;
		private int myLineNo;
		private int myCharNo;
		private int myLineNoCur;
		private int myCharNoCur;
		private string[] mySearchWords;
		private Queue myWords = new Queue();

        public ContentSearch(ArrayList theContent, string theText):
		this(theContent, theText, 0, -1) // begin at start
		{
		}

        public ContentSearch(ArrayList theContent, string theText, int theLineNo, int theCharNo)
		{
			myContent = theContent;
			Logger.Write(LogLevel.Verbose, "Content:\n{0}", myContent);

			// pickup words and delimiters
			mySearchWords = Str.GetWords(theText, DELIM);
			myLineNo = theLineNo;
			myCharNo = theCharNo;
			Logger.Write(LogLevel.Verbose, "Search {0} on l# {1}, c# {2}", mySearchWords, myLineNo, myCharNo);
		}

		/// <summary>
		/// Returns line number. By default 0. Is changed after getMatch()
		/// </summary>
		public int LineNo {
			get {
				return myLineNo;
			}
		}

		/// <summary>
		/// Returns position after the last character of string found.
		/// By default -1 before the beginning of string. Is changed after getMatch()
		/// Position is a character pointer where a string is found.
		/// </summary>
		public int CharNo {
			get {
				return myCharNo;
			}
		}

		/// <summary>
		/// current line
		/// </summary>
		private string Line {
			get {
				return (string)myContent[myLineNoCur];
			}
		}

		/// <summary>
		/// current character; a blank before the line start and after the line end
		/// </summary>
		private char Char {
			get {
				string line = Line;
				// Positions -1 and Length read as a blank, so line ends act as word delimiters.
				if ( myCharNoCur == -1 || myCharNoCur == line.Length ) {
					return ' ';
				}
				return line[myCharNoCur];
			}
		}

		/// <summary>
		/// set the position the next search starts from
		/// </summary>
		/// <param name="theLineNo">line number</param>
		/// <param name="theCharNo">character number</param>
		public void SetPos(int theLineNo, int theCharNo)
		{
			myLineNo = theLineNo;
			myCharNo = theCharNo;
			// Words gathered by an earlier probe are dropped so the next search starts fresh.
			myWords.Clear();
		}
		
		/// <summary>
		/// match can be found either forth to the tail, or back to the head of the content
		/// </summary>
		/// <param name="theForth">search forth or back?</param>
		/// <param name="theIgnoreCase">ignore case</param>
		/// <returns>
		/// true if matched
		/// </returns>
		public bool GetMatch(bool theForth, bool theIgnoreCase)
		{
			// Searching advances a cursor copy; LineNo and CharNo change only when a match is
			// found.
			myLineNoCur = myLineNo;
			myCharNoCur = myCharNo;
			string[] mtxSearchWords;
			int searchWords = mySearchWords.Length;
			if ( theIgnoreCase ) {
				mtxSearchWords = new string[searchWords];
				for (int sWord = 0; sWord < searchWords; sWord++) {
					// Only the search words are uppercased here; Word.Equals uppercases the
					// content words.
					mtxSearchWords[sWord] = mySearchWords[sWord].ToUpper();
				}
			} else {
				mtxSearchWords = mySearchWords;
			}
			int shift;
			while ( GetProbe(theForth) ) {
				if ( IsEqual(theForth, theIgnoreCase, mtxSearchWords, out shift) ) {
					// The queue head is the oldest word, the first of the match in the search
					// direction.
					Word firstWord = (Word)myWords.Peek();
					// The shift moves the start to where the search word begins inside a longer
					// content word.
					SetPos(firstWord.LineNo, firstWord.CharNo + shift);
					Logger.Write(LogLevel.Verbose, "Found. Init word: {0}", firstWord);
					return true;
				}
			}
			Logger.Write(LogLevel.Verbose, "not found");
			return false; 
		}

		/// <summary>
		/// next amount of words is retrieved
		/// </summary>
		/// <param name="theForth"></param>
		/// <returns></returns>
		private bool GetProbe(bool theForth)
		{
			int startLineNo = 0;
			int startCharNo = 0;
			StringBuilder strb = null;
			// The window slides by one word: the oldest is dropped before reading the next.
			if ( myWords.Count == mySearchWords.Length ) {
				myWords.Dequeue();
			} 
			while ( Step(theForth) ) {
				if ( IsDelim ) {
					Logger.Write(LogLevel.Debug, "it is a delim");
					if ( strb != null ) {
						myWords.Enqueue(new Word(strb.ToString(), startLineNo, startCharNo)); 
						Logger.Write(LogLevel.Debug, "Enqueued words: {0}", myWords);
						if ( myWords.Count == mySearchWords.Length ) {
							Logger.Write(LogLevel.Verbose, "Probe: {0}", myWords);
							return true;
						}
						strb = null;
					}
				} else {
					if ( strb == null ) {
						strb = new StringBuilder();
						startLineNo = myLineNoCur;
						startCharNo = myCharNoCur;
					}
					if ( theForth ) {
						strb.Append(Char);
					} else {
						// Going back reads characters in reverse, so each is inserted at the front
						// to keep word order.
						strb.Insert(0, Char);
					}
				}
			}
			// Ran out of content before the window filled.
			return false; 
		}

		private bool Step(bool theForth)
		{
			do {
				Logger.Write(LogLevel.Debug, "step {0}. LineNo: {1}, CharNo: {2}", theForth ? "forth" : "back", myLineNoCur, myCharNoCur);
				if ( theForth ) {
					// Forward stepping visits each line at -1, then 0..Length; past Length it wraps
					// to the next line at -1.
					if ( ++myCharNoCur > Line.Length ) {
						if ( myLineNoCur >= myContent.Count-1 ) {
							Logger.Write(LogLevel.Verbose, "Beyond the content end");
							return false;
						}
						myCharNoCur = -1;
						myLineNoCur++;
					}
				} else {
					// Backward stepping mirrors this, landing on Length of the previous line.
					if ( --myCharNoCur < 0 ) {
						if ( myLineNoCur == 0 ) {
							Logger.Write(LogLevel.Verbose, "Beyond the content begin");
							return false;
						}
						myLineNoCur--;
						myCharNoCur = Line.Length;
					}
				}
			} while ( Line.Length == 0 ); // empty lines are ignored
			Logger.Write(LogLevel.Debug, "next char: {0} on l# {1}, c# {2}", Char, myLineNoCur, myCharNoCur);
			return true;
		}

		/// <summary>
		/// compare list of words with list of search words
		/// </summary>
		/// <param name="bForth"></param>
		/// <param name="theUpperCase"></param>
		/// <param name="theSearchWords"></param>
		/// <param name="theShift">
		/// how much to shift the starting point
		/// </param>
		/// <returns>
		/// true if matched
		/// </returns>
		private bool IsEqual(bool bForth, bool theUpperCase, string[] theSearchWords, out int theShift)
		{
			int wordNo = 0;
			int wordCnt = mySearchWords.Length;
			bool byStart;
			bool byEnd;
			theShift = 0;
			Logger.Write(LogLevel.Verbose, "Compare {0} with {1}{2}", myWords, mySearchWords, theUpperCase ? " ignoring case" : "");
			foreach (Word word in myWords) {
				byStart = byEnd = true;
				// The outer edges of the phrase may lie inside longer words: the first word can
				// end in its search word, the last can start with its own, and middle words must
				// match exactly.
				if (   wordNo == 0 && bForth    || 
					   wordNo == wordCnt-1 && !bForth ) {
					byStart = false;
				}
				if (   wordNo == 0 && !bForth    || 
					   wordNo == wordCnt-1 && bForth ) {
					byEnd = false;
				}
				
				int savedShift;
				// Backward probes hold words in reverse order, so the search words are indexed
				// from the end.
				if ( ! word.Equals(bForth, theUpperCase, byStart, byEnd, theSearchWords[bForth ? wordNo : wordCnt-wordNo-1], out savedShift) ) {
					return false;
				}
				if ( wordNo == 0 ) {
					theShift = savedShift;
				}
				wordNo++;
			}
			Logger.Write(LogLevel.Verbose, "all words equal");
			return true;
		}

		private bool IsDelim
		{
			get
			{
				char ch = Char;
				int delimsCnt = DELIM.Length;
				for ( int i = 0; i < delimsCnt; i++ ) {
					if ( ch == DELIM[i] ) {
						return true;
					}
				}
				return false;
			}
		}
		
		public static char[] DELIM = new char[]{ ' ', '\t', ',', ';', '.' };

		private class Word {
			private string myText;
			private int myLineNo;
			private int myCharNo;
			
			internal Word(string theText, int theLineNo, int theCharNo) 
			{
				myText = theText;
				myLineNo = theLineNo;
				myCharNo = theCharNo;
			}

			internal int LineNo 
			{
				get {
					return myLineNo;
				}
			}
			
			internal int CharNo {
				get {
					return myCharNo;
				}
			}
			
			internal bool Equals(bool bForth, bool theUpperCase, bool theByStart, bool theByEnd, string theSearchWord, out int theShift) 
			{
				int wordLen = myText.Length;
				int searchWordLen = theSearchWord.Length;
				// When only the end is anchored, the match lies at the word's tail; "prefoo"
				// against "foo" shifts 3.
				theShift = theByEnd && !theByStart ? wordLen - searchWordLen : 0;

				// An exact-match word needs equal length; partial matches need the content word at
				// least as long.
				bool body = wordLen == searchWordLen && theByStart && theByEnd 
					|| wordLen >= searchWordLen && ( ! theByStart || ! theByEnd );
				if ( body ) {
					string test = theUpperCase ? myText.ToUpper() : myText;
					body = theByStart && !theByEnd ? test.StartsWith(theSearchWord) :
						   theByEnd && !theByStart ? test.EndsWith(theSearchWord) :
                            !theByStart && !theByEnd ? ( theShift = test.IndexOf(theSearchWord) ) >= 0 :
						   theSearchWord == test;
				}
				Logger.Write(LogLevel.Verbose, "{0} {1}equals {2}{3}{4}{5}, shift: {6}", myText, (body ? "" : "not "), theSearchWord, 
					theUpperCase ? " upper case" : "", theByStart ? " by start" : "", theByEnd ? " by end" : "", theShift);

				if ( ! bForth ) {
					if ( body ) {
						// Backward the start is the word's last char, so the shift is turned into
						// a negative offset from there.
						theShift = -(wordLen-searchWordLen-theShift); 
					}
				}
				
				return body;
			}

			public override string ToString()
			{
				return string.Format("on l# {0}, c# {1}: {2}", myLineNo, myCharNo, myText);
			}
		}
	}
}
