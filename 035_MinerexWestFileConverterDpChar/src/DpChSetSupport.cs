using System;
using System.Collections;
using System.Text;
using FfcUtilities = Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.DpChar
{
	// From DpChsetsup.h of 10-1-99: Converts chars from Word code pages to WP
	internal class DpChSetSupport
	{
		/// <summary>
		/// Shared one-byte buffer; concurrent callers of ConvertUsingCodePageToUnicode write into
		/// the same array.
		/// </summary>
		private static readonly byte[] m_bc = new byte[1];
		private static readonly Hashtable m_EncodingCache = new Hashtable();
		// charset numbers == Word Chset ft values
		internal const byte CHARSET_ASCII			= 0;
		internal const byte CHARSET_MULTINATIONAL	= 1;
		internal const byte CHARSET_TYPOGRAPHIC		= 4;
		internal const byte CHARSET_ICONIC			= 5;
		internal const byte CHARSET_MATH			= 6;
		internal const byte CHARSET_MATH_EXT		= 7;
		internal const byte CHARSET_GREEK			= 8;
		internal const byte CHARSET_HEBREW			= 9;
		internal const byte CHARSET_RUSSIAN			= 10;
		internal const byte CHARSET_CURFONT			= 12;
		internal const byte CHARSET_OTHERS			= 16;
		internal const byte CHARSET_SYMBOL			= 16;
		internal const byte CHARSET_MARLET			= 17;
		internal const byte CHARSET_OUTLOOK			= 18;
		internal const byte CHARSET_EXTRA			= 19;
		internal const byte CHARSET_WINDINGS_2		= 20;
		internal const byte CHARSET_WINDINGS		= 21;
		internal const byte CHARSET_BOOK_SHELF_1	= 22;
		internal const byte CHARSET_BOOK_SHELF_2	= 23;
		internal const byte CHARSET_BOOK_SHELF_3	= 24;
		internal const byte CHARSET_BOOK_SHELF_4	= 25;
		internal const byte CHARSET_BOOK_SHELF_5	= 26;
		internal const byte CHARSET_WEBDINGS		= 27;
		internal const byte CHARSET_PX_DOC_EXP		= 28;  // ?
		internal const byte CHARSET_COM_BULLETS		= 29;  // ?

		internal const byte CHARSET_ALL_SPECIAL		= 30;  // used in DpChar.cpp

		internal const byte CHARSET_LAST			= CHARSET_ALL_SPECIAL;

		internal const byte CHARSET_SUPPL_BASE		= 128;

		/// <summary>
		/// Codes from 0x7f00 up are multi-character codes resolved through TranslateCodeIntoMult.
		/// </summary>
		internal const char CHR_MULTIPLE_BASE		= (char)0x7f00;
		internal const char CHR_SKIP	= CHR_MULTIPLE_BASE;
		internal const char CHR_3DOTS	= (char)0x7f01;
		// End of part of chgrep.h

		internal const char CHR_SPECIAL = '\0';		// Used to be \001 in Windows 1.0

		// From DpChar.c only
		internal const char SPECIAL_CODE_EMPTY_RECTANGLE = 'Ć';

		private static readonly string m_Synch1 = "*";
		private static readonly string m_Synch2 = "**";
		private static readonly string m_Synch3 = "***";
		private static readonly string m_Synch4 = "****";
		private static readonly string m_Synch5 = "*****";

		// All multi-chars from "multi"
		private static		string []	m_sMultiChars = null;
		private static readonly char[]	m_LineDelim = new char[] { '\n', '\r' };

		// Table for converting Unicode to WordPerfect characters
		// First index to uTab is high 8 bit of Unicode
		// Element uTab[n] is array of UCOMPRESS
		// uTab[n][] presents decodings for c == n00-nff
		// UCOMPRESS is from-to with beginning and ending Unicodes
		private static		Array[] m_uTab = null; // [256][] of UCOMPRESS

		// Compressed table for decoding Windows code pages to WP
		// Arrangements same as uTab above
		private static		Array[] m_comprTab = null; // [256][] of UCOMPRESS

		private CHP m_chp;		// Coming from .Chp property - used to find font info

		private		byte m_bcSet;
		internal CHP Chp { set { m_chp = value; } }

		internal bool IsProportional { get { return m_chp.FontInfo.bProportional; } }

		internal byte ChSet { get { return m_bcSet; } set { m_bcSet = value; FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Debug, "setting char set#: {0}", value); } }

		// One line of a compressed table: "startU:startC[:n[:step]]"
		private class UCOMPRESS
		{
			internal char nStartU;
			internal char n;
			internal char nStartC;

			// Produced chars are equally spaced within from = nStartC to from + (n-1)*nStep
			internal char nStep;
			internal UCOMPRESS ( string sLine )
			{
				string [] arFields = sLine.Split ( ':' );
				int		i = 0;

				// Omitted fields give n = 1 and nStep = 0, so a two-field line maps one code to a
				// fixed value.
				n = (char) 1;					// default
				foreach ( string sField in arFields )
				{
					switch (i++)
					{
					case 0:	nStartU = (char) int.Parse ( sField ); break;
					case 1:	nStartC = (char) int.Parse ( sField ); break;
					case 2:	n = (char) int.Parse ( sField ); break;
					case 3:	nStep = (char) int.Parse ( sField ); break;
					}
				}
			}
			public override string ToString()
			{
				return string.Format ( "{0} chars starting with {1}. DP from {2} step {3}",
					(int) n, (int) nStartU, (int) nStartC, (int) nStep );
			}
		}

		// Next subs turn bcSet / bc from "font-based-set" into WP part + base set
		internal static void MakeWpCharFromFontChar ( ref byte bcSet, ref byte bc )
		{
			FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Make wp pair for byte {0} in set {1}", (int) bc, (int) bcSet );
			if ( bcSet == 0 )
			{
				// Ascii, things are OK
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "ASCII, do nothing" );
				return;
			}
			else if ( (bc < 33) && (bcSet != 0) )
			{
				// into Ascii
				bc = (byte)((bcSet == 17) ? 0x7f : 0x20);
				bcSet = 0;
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "ASCII, code = {0}", bc );
				return;
			}
			else if ( (bc > 241) && bcSet == 10 )
			{
				// From Russian into Ascii
				bc = (byte)0x7f;
				bcSet = 0;
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "ASCII, code = {0}", bc );
				return;
			}
			else if ( bc == 0x7f )
			{
				// Overlined x - not known yet
				if ( bcSet == 5 || bcSet == 129 )
					bc = (byte)'\x20';
				bcSet = 0;
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "ASCII, code = {0}", bc );
				return;
			}
			// we are here if bc != 0x7f and bcSet != 0
			if ( bcSet != 0 )
			{
				// not a standard ASCII char
				bc -= (byte) (bc <= 0x7f ? 0x21 : 0x22);	// translate 2 ranges gt.lt.0x7f
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Substraction: {0}", bc );
			}
			// Transform for high ChSet (associated with different font)
			if ( bcSet > 128 )
			{
				bcSet -= 128;
				// Supplementary sets continue the base set at the top of its range, e.g. after
				// subtraction 0 in set 133 becomes 222 in set 5; set 138 starts at 208, and
				// overflow becomes 255.
				if ( bcSet != 10 )
					bc = ( bc < 34) ? (byte)(bc + 222) : (byte)255;
				else
					bc = ( bc < 48) ? (byte)(bc + 208) : (byte)255;
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Ch Set#: {0}; After Addition: {1}", (int) bcSet, (int)bc );
			}

		}

		// Compiles conversion table from content and returns
		// array of UCOMPRESS
		// Index into array is high byte of unicode value
		private static Array[] ParseCompressedTable ( string sContent )
		{
			Array [] arCompression = new Array[256];	// 256 slots for all possible high bytes of Unicode
			string [] arLines = sContent.Split ( m_LineDelim );

			FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Content of Compressed:\r\n{0}", sContent );

			int [] ar256 = new int[256];
			int [] arBeginAt = new int[256];
			int	i;

			// Init arrays for getting sizes
			for (i=0; i<256; i++) {
				ar256[i] = 0;
				arBeginAt[i] = 0;
			}
			// Get sizes for each segment
			foreach ( string sLine in arLines )
			{
				if ( sLine == "" )
					continue;
				// First pass only counts lines per high byte so each segment array can be sized
				// exactly; lines must start with a decimal Unicode value followed by ':'.
				ar256[ int.Parse ( sLine.Substring ( 0, sLine.IndexOf ( ':' ) ) ) / 256 ]++;
			}

			FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Segment Sizes:\r\n{0}", FfcUtilities.Formats.ToString ( ar256 ) );

			// Now create array of UCOMPRESS with proper size for each segment
			// and fill it with data
			for ( i=0; i<256; i ++ )
			{
				arCompression [i] = new UCOMPRESS[ar256[i]];					// create as one big array of known size
			}
			foreach ( string sLine in arLines )
			{
				if ( sLine == "" )
					continue;
				UCOMPRESS	uCompress = new UCOMPRESS ( sLine );
				// Segment comes from the parsed start code, matching the count above only because
				// both use the high byte of the same first field.
				int	nSeg = uCompress.nStartU >> 8;

				UCOMPRESS [] arUs = (UCOMPRESS[]) arCompression [nSeg];

				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Seg: {0}, #: {1}, slot: {2}", nSeg, arBeginAt [nSeg], uCompress );
				// If we are here - this line is not empty
				arUs [arBeginAt [nSeg] ++] = uCompress;
			}

			return arCompression;
		}

		// Inits m_sMultiChars from Resource
		private static void ReadMultiCharTable()
		{
			if ( m_sMultiChars == null )
				lock ( m_Synch1 )
				{
					if ( m_sMultiChars == null )
					{
						Hashtable htMulti = new Hashtable();
						string sContent = Resource.MultContent;
						string [] arLines = sContent.Split ( m_LineDelim );
						int nMax = 0;
						int nChar;
						int i;

						foreach ( string sLine in arLines )
						{
							if ( sLine == "" )
								continue;
							string [] arCodeChars = sLine.Split ( '~' );
							nChar = int.Parse ( arCodeChars [0] );
							if ( nChar > nMax )
								nMax = nChar;
							htMulti.Add ( nChar, arCodeChars [1] );
						}
						// Table is indexed by code minus 0x7f00; codes in the file below 0x7f00
						// give a negative index and throw.
						m_sMultiChars = new string [nMax - 0x7f00 + 1];				// Last encoded char coz we understand that Multi/Skip = 7f00, 3 dots = 7f01
						for ( i = 0x7f00; i <= nMax; i ++ )
							m_sMultiChars [i - 0x7f00] = null;
						foreach ( DictionaryEntry dEntry in htMulti )
							m_sMultiChars [(int) dEntry.Key - 0x7f00] = (string) dEntry.Value;
						htMulti.Clear();
					}
				}
		}

		// Provides conversion Multi -> text if possible;
		// "???" if Multi not found in table;
		// "" for CHR_SKIP
		internal static string TranslateCodeIntoMult ( char c )
		{
			string sRes = "";

			if ( c != CHR_SKIP )
			{
				ReadMultiCharTable();
				// Codes outside the table, or holes in it, give "???" rather than an exception.
				if ( c < 0x7f00 || c >= 0x7f00 + m_sMultiChars.Length )
					sRes = "???";
				else
				{
					sRes = m_sMultiChars [c - 0x7f00];
					if ( sRes == null )
						sRes = "???";
				}
			}
			return sRes;
		}

		// For argument char returns:
		// char as is (value < 256)
		// CHR_SKIP for some spaces, accents and Wingdings chars in proportional fonts
		// otherwise WP char from Unicode table
		internal char ConvertUnicode ( char c )
		{
			char cRet;

			// This is simple
			if ( c < 0x100 )
			{
				cRet = c;
			}
			else
			{
				bool bTry4 = false; // deafult
				// These zero-width marks, combining accents and private-use Wingdings codes are
				// dropped only for proportional fonts; for others they go through the Unicode
				// table.
				if ( c >= 0x200B && c <= 0x200F || // 8203-8207 Unicode zero width and direction marks
					c == 768 || c == 769 || c == 771 || c == 777 || c == 803 || // accents
					( c >= 61446 && c <= 61449 || c >= 61455 && c <= 61488 ) ) // 0xF006 - 0xF009; 0xF00F - 0xF030 Windings.
					if ( m_chp.FontInfo.bProportional )
						bTry4 = true;

				cRet = bTry4 ? CHR_SKIP : ConvertUnicodeRaw ( c );

			}
			return FinalConvertion ( cRet );
		}

		// Returns most probable WP char for Unicode char
		private static char ConvertUnicodeRaw ( char c )
		{
			if ( c < 0x100 )
				return c;

			if ( m_uTab == null )
				lock ( m_Synch2 )
				{
					if ( m_uTab == null )
						m_uTab = ParseCompressedTable ( Resource.UnicodeTableContent );
				}

			return FetchFromCompressed ( m_uTab, c );
		}

		// Returns byte of Windows code page for Unicode char
		internal static byte Compress ( char c )
		{
			if ( c < 0x100 )
				return (byte) c;

			if ( m_comprTab == null )
				lock ( m_Synch3 )
				{
					if ( m_comprTab == null )
						m_comprTab = ParseCompressedTable ( Resource.CompressTableContent );
				}

			return (byte) FetchFromCompressed ( m_comprTab, c );
		}

		// Decodes one charachter by compressed table arUs2
		// Supposed that search will be successful - without check for out of range
		private static char FetchFromCompressed ( Array [] arUs2, char c )
		{
			// Entries in a segment must be sorted by nStartU, since the first entry whose range
			// end exceeds c is taken without checking its start.
			UCOMPRESS	[] arUs = (UCOMPRESS [])arUs2 [c >> 8];

			int		nLen = arUs.Length;
			char	cRet = '\0';
			UCOMPRESS	uaComp;				// a new name for the item being inspected

			FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Seq: {0} of Len: {1}, c: {2}", c / 0x100, nLen, (int)c );
			// A code past every entry, or an empty segment, returns 0.
			for ( int i = 0; i < nLen && cRet == (char) 0; i ++ )
			{
				uaComp = arUs [i];
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Compare {0} with {1}", c, uaComp );
				if ( c < uaComp.nStartU + uaComp.n )
				{
					// E.g. entry 8211:150:3:2 maps 8212 to (8212 - 8211) * 2 + 150 = 152.
					cRet = (char) ( ( c - uaComp.nStartU ) * uaComp.nStep + uaComp.nStartC );
					break;
				}
			}

			FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Result: {0}", cRet );
			return cRet;
		}

		// Translates byte of code page specified to Unicode
		internal char ConvertUsingCodePage ( int nCodePage, byte bc )
		{
			return ConvertUnicode ( ConvertUsingCodePageToUnicode ( nCodePage, bc ) );
		}

		private static char ConvertUsingCodePageToUnicode ( int nCodePage, byte bc )
		{
			try
			{
				Encoding encoding = GetEncoding ( nCodePage );
				string sFrom;
				lock ( m_bc )
				{
					m_bc [0] = bc;
					// Code pages that decode one byte to several chars, such as Thai, keep only the
					// first char.
					sFrom = encoding.GetString ( m_bc );
				}

				if ( sFrom.Length < 1 )
					return (char) bc;

				// Patch for Thai. Multichar conversion - take only first char.
				return sFrom [0];
			}
			catch ( Exception )
			{
				// This is done for Symbol Code Page.
				return (char) bc;
			}
		}

		private static Encoding GetEncoding ( int nCodePage )
		{
			Encoding encoding = null;

			lock ( m_Synch5 )
			{
				encoding = (Encoding) m_EncodingCache [nCodePage];
				if ( encoding == null )
				{
					// Encodings are cached per code page under a lock because the Hashtable is
					// shared across threads.
					m_EncodingCache.Add ( nCodePage, encoding = Encoding.GetEncoding ( nCodePage ) );
				}
			}
			return encoding;
		}

		// From bc get corresponding char
		// Just one call of each of public functions above should be done after that.
		internal char ConvertSymbol ( byte bc, byte bcSet )
		{
			// Set 12 means the current font, so the byte is first mapped through the set stored in
			// ChSet.
			bool bConvertWP = ( bcSet == CHARSET_CURFONT ); // "backup" until ConvertWP becomes obsolete
			char c;
			SET cha = null;

			FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Convert byte {0} in set {1}", (int) bc, (int) bcSet );

			// For current font use char set of the font.
			if ( bConvertWP )
			{
				bcSet = m_bcSet;
				MakeWpCharFromFontChar ( ref bcSet, ref bc );
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "WP Pair: code = {0}, set# = {1}", (int) bc, (int) bcSet );
			}

			if ( bcSet != 0 )
			{
				ReadChSetInfo();
				cha = m_sets [bcSet];
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "set for {0}: {1}", bcSet, cha );
				// Font-dependent entries in base sets 1 to 15 are decoded a second time in the
				// current font's set, except for sets 1 and 4 when they are already the current
				// set.
				if ( bcSet != 0 && cha != null && bc <= cha.bcLimit && bc < cha.Len
					&& !bConvertWP
					&& bcSet < 16
                    && m_bcSet != 0
					&& ( (SET_CHAR) cha.arDecode [bc] ).bFontDependent )
				{
                    FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Debug, "Double conversion required: {0}", m_bcSet);

					if ( ( bcSet == m_bcSet ) && ( bcSet == CHARSET_MULTINATIONAL || bcSet == CHARSET_TYPOGRAPHIC) )
					{
						// Reset bc set to base sets.
						bcSet = 0;
						FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Interesting exception: Double conversion is not required" );
					}
					else
					{
						bcSet = m_bcSet;
					}
					bc = (byte) ( (SET_CHAR) cha.arDecode [bc] ).cDpChar;
					FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "char after 1-st conversion: {0}", (int) bc );
					MakeWpCharFromFontChar ( ref bcSet, ref bc );
					if ( bcSet != 0 )
					{
						cha = m_sets [bcSet];
						FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Second conversion by: {0}", cha );
					}
				}
			}

			if ( bcSet == 0 )
			{
				// !!!! ASCII !!!
				c = (char) bc;		// c странная в зависимости от контекста - WP спец char или юникод региона CP_DEFAULT
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "ASCII result: {0}", c );
			}
			else if ( cha == null || bc >= cha.Len && bc <= cha.bcLimit )
			{
				// We don't know set - treat as special
				c = CHR_SPECIAL;
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Special result: {0}", c );
			}
			else if ( bc > cha.bcLimit )
			{
				// Symobl, Wingdings...
				c = (char) ( cha.cAfterLimit );
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "More Special result: {0}", c );
			}
			else
			{
				c = (char) ( (SET_CHAR) cha.arDecode [bc] ).cDpChar;
				FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Decoded Result: {0}", (int) c );
			}

			return FinalConvertion ( c );
		}

		// Compiles conversion table from content and returns
		// 256-wide array of arrays of SET_CHAR.
		// For each position from 0 to 255 array contains
		// SET_CHAR with symbol and boolean indicator (Y) - if symbol
		// is char-set dependent
		private class SET
		{
			internal object [] arDecode;
			internal byte bcLimit;
			internal char cAfterLimit;

			internal byte Len { get { return (byte) arDecode.Length; } }
			public override string ToString()
			{
				return string.Format ( "Len: {0}, Limit: {1}, After Limit: {2}, Arr:\r\n{3}"
					, Len, (int) bcLimit, (int) cAfterLimit, FfcUtilities.Formats.ToString ( new ArrayList ( arDecode ) ) );
			}
		}
		private class SET_CHAR
		{
			internal char	cDpChar;
			internal bool	bFontDependent;
			internal SET_CHAR ( char cDpChar, bool bFontDependent )
			{
				this.cDpChar = cDpChar;
				this.bFontDependent = bFontDependent;
			}
			public override string ToString()
			{
				return ( (int) cDpChar ) + ( bFontDependent ? "/fd" : "" );
			}
		}

		// Decodes one table
		private static SET ParseChSetContent ( string sContent )
		{
			SET ws = new SET();
			string [] arLines = sContent.Split ( m_LineDelim );
			int nLines = arLines.Length;
			string sLine = arLines[0];
			string [] arWords = sLine.Split ( '\t' );
			// Header line holds the entry count, bcLimit and the char used above the limit,
			// tab-separated.
			int nMax = int.Parse ( arWords [0] );
			int i;
			SET_CHAR [] arConv = new SET_CHAR [nMax];
			int nConv;
			SET_CHAR item;

			nConv = 0;
			ws.bcLimit = (byte) int.Parse ( arWords [1] );
			ws.cAfterLimit = (char) (int.Parse ( arWords [2] ));
			ws.arDecode = arConv;

			for ( i = 1; i < nLines && nConv < nMax; i ++ )
				if ( ( sLine = arLines [i] ) != "" )
				{
					string [] arValues = sLine.Split ( '~' );
					// Each following line is "code~flag"; flag 1 marks a font-dependent char.
					// Missing lines leave null slots, which the decode path reads as SET_CHAR and
					// would fail on.
					item = new SET_CHAR ( (char) int.Parse ( arValues [0] ), int.Parse ( arValues [1] ) == 1 );
					arConv [nConv ++] = item;

				}

			FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Decoding set: {0}", ws );
			return ws;
		}

		// charset numbers == Word Chset ft values
		// array with content (txt) is indexed with char set #
		private static SET [] m_sets = null;

		// function, if needed, reads ChSets one by one
		private static void ReadChSetInfo()
		{
			if ( m_sets == null )
				lock ( m_Synch4 )
				{
					if ( m_sets == null )
					{
						// Slot 0 stays null because set 0 is ASCII and is never looked up.
						m_sets = new SET [31];
						m_sets [0] = null;
						for ( byte iSet = 1; iSet <= 30; iSet ++ )
						{
							string sDescr = Resource.GetChSetContent ( iSet );
							FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Content for ChSet {0}:\r\n{1}", iSet, sDescr );
							if ( sDescr == null )
								m_sets [iSet] = null;
							else
								m_sets [iSet] = ParseChSetContent ( sDescr );
						}
					}
				}
		}

		// Next subs change chars into DP representation if needed.
		// Windows-1252 undefined / control codes become EMPTY RECTANGLE,
		// low / left / right single quotes become ', double quotes become ",
		// small tilde becomes ~ and ellipsis becomes CHR_3DOTS.
		private char FinalConvertion ( char c )
		{
			FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Final Conversion of {0}", (int) c );
			// Runs on every converted char, so it also rewrites plain code-page bytes 0x80-0x9f
			// that reached here unchanged.
			switch ( (int) c )
			{
				// Different conversions
				case 0x7f:															//       DEL (sometimes)
				case 0x81:                                                          //       Undefined (U+0081)
				case 0x8d:                                                          //       Reverse Line Feed (U+008d)
				case 0x8f:                                                          //       Undefined (U+008f)
				case 0x90:                                                          //       Undefined (U+0090)
				case 157:                                                    //       Undefined (U+009d)
					c = SPECIAL_CODE_EMPTY_RECTANGLE;                               //       EMPTY RECTANGLE
					break;
				case 0x82:                                                          //       Low Quote (1252)
				case 0x91:                                                          //       Left Single Quote (1252)
				case 0x92:                                                          //       Right Single Quote (1252)
					c = '\'';                                                       //       single quote
					break;

				case 0x84:                                                          //       Double Low Quote (1252)
				case 0x93:                                                          //       Left Double Quote (1252)
				case 0x94:                                                          //       Right Double Quote (1252)
					c = '"';
					break;
				case 0x98:                                                          //       Small Tilde (1252)
					c = '~';                                                        //       Ascii tilde
					break;
				case 0x85:                                                          //       Three Dots (1252)
					c = CHR_3DOTS;
					break;

				default:															// all other chars left as-is
					break;
			}
			FfcUtilities.Logger.Write ( FfcUtilities.LogLevel.Debug, "Result: {0}", (int) c );
			return c;
		}
	}
}
