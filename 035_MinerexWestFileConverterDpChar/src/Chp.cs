using System;
using System.Collections;

namespace Minerex.West.FileConverter.DpChar
{
	// Character properties: font, size, attributes and code page
	internal struct CHP
	{
		/// <summary>
		/// Read through CodePage, so Equals and DpChSet see raw 1252, 42 and 0 as the same value.
		/// </summary>
		private int nCodePage;
		internal bool bBold;
		internal bool bItalic;
		internal string sFontName;
		internal int nSize;

		private static string m_Synch1 = "#";
		private static string m_Synch2 = "##";

		/// <summary>
		/// ThreadStatic, so each thread builds and keeps its own copy of these tables.
		/// </summary>
		[ThreadStatic]
		private static Hashtable m_FontFamTable = null;
		[ThreadStatic]
		private static Hashtable m_FontTable = null;

		// Font names indexed by WP char set #
		internal static string [] m_sBaseFontNames = new string []
		{
			"", "WP MultinationalA", "", "", "WP TypographicSymbols", "WP IconicSymbolsA", "WP MathA", "WP MathExtendedA",
			"WP Greek", "WP Hebrew", "WP CyrillicA", "", "", "", "", "",
			"Symbol", "Marlett", "MS Outlook", "MT Extra", "Wingdings 2", "Wingdings",
			"Bookshelf Symbol 1", "Bookshelf Symbol 2", "Bookshelf Symbol 3", "Bookshelf Symbol 4", "Bookshelf Symbol 5",
			"Webdings", "PxDocExp", "CommonBullets", "WP "
		};

		internal static string [] m_sBaseSetNames = new string []
		{
			"", "Multinational ", "", "", "Typographic Symbols", "Iconic Symbols", "Math", "Math Extended",
			"Greek", "Hebrew", "Cyrillic", "", "", "", "", "",
			"Symbol", "Marlett", "MS Outlook", "MT Extra", "Wingdings 2", "Wingdings",
			"Bookshelf Symbol 1", "Bookshelf Symbol 2", "Bookshelf Symbol 3", "Bookshelf Symbol 4", "Bookshelf Symbol 5",
			"Webdings", "PxDocExp", "Common Bullets"
		};

		// Supplementary fonts - char set # is index + 128
		internal static string [] m_sSupplFontNames = new string []
		{
			"", "WP MultinationalB", "", "", "", "WP IconicSymbolsB", "WP MathB", "WP MathExtendedB", "", "", "WP CyrillicB"
		};

		internal static CHP Default
		{
			get
			{
				// Every field must be assigned before the struct can be returned.
				CHP chp;
				chp.bBold = chp.bItalic = false;
				chp.sFontName = "";
				chp.nSize = 0;
				chp.nCodePage = 0;
				return chp;
			}
		}

		public override int GetHashCode()
		{
			// Every value hashes alike, which stays consistent with Equals and leaves hashed
			// lookups to Equals.
			return 0;
		}

		public override bool Equals ( object o )
		{
			// o must be a boxed CHP; any other object makes this cast throw.
			CHP chp = (CHP) o;
			return bBold == chp.bBold && bItalic == chp.bItalic && sFontName == chp.sFontName
				&& nSize == chp.nSize && CodePage == chp.CodePage;
		}

		// Maps all known spellings of a font name to its name
		internal static Hashtable FontTable
		{
			get
			{
				if ( m_FontTable == null )
					lock ( m_Synch2 )
					{
						if ( m_FontTable == null )
						{
							m_FontTable = new Hashtable();
							string sContent = Resource.FontFileContent;
							int nTableEnd = sContent.IndexOf ( "\u007f\u007f" );
							int nPos = -1;
							int nPos1, nPos2;

							do
							{
								nPos1 = sContent.IndexOf ( '\u007f', nPos + 1 );
								string sName = sContent.Substring ( nPos + 1, nPos1 - nPos - 1 );
								nPos2 = sContent.IndexOf ( '\u007f', nPos1 + 1 );
								string sAlias = sContent.Substring ( nPos1 + 1, nPos2 - nPos1 - 1 );
								nPos = sContent.IndexOf ( '\u007f', nPos2 + 1 );
								string sOther = sContent.Substring ( nPos2 + 1, nPos - nPos2 - 1 );

								// Each spelling, with and without spaces, points to the first
								// field; a later record with the same spelling overwrites an
								// earlier one.
								m_FontTable [sAlias] = sName;
								m_FontTable [sName] = sName;
								m_FontTable [sName.Replace ( " ", "" )] = sName;
								m_FontTable [sAlias.Replace ( " ", "" )] = sName;
								m_FontTable [sOther] = sName;
							}
							while ( nPos2 < nTableEnd );
						}
					}
				return m_FontTable;
			}
		}

		// Maps font family name to its FontInfo
		internal static Hashtable FontFamTable
		{
			get
			{
				if ( m_FontFamTable == null )
					lock ( m_Synch1 )
					{
						if ( m_FontFamTable == null )
						{
							m_FontFamTable = new Hashtable();
							string sContent = Resource.FontFileContent;
							int nPos = sContent.IndexOf ( "\u007f\u007f" ) + 1;
							int nStart;
							int nNo = 0;

							do
							{
								nStart = nPos + 1;
								nPos = sContent.IndexOf ( '\u007f', nStart );
								string sDescr = ( nPos == -1 )
									? sContent.Substring ( nStart )
									: sContent.Substring ( nStart, nPos - nStart );
								// The family is the text before the first '~'; a description
								// without '~' makes Substring throw, and a repeated family makes
								// Add throw.
								string sFamily = sDescr.Substring ( 0, sDescr.IndexOf ( '~' ) );
								// FontInfo gets a 1-based sequence number in table order.
								m_FontFamTable.Add ( sFamily, new FontInfo ( sDescr, ++ nNo ) );
							}
							while ( nPos != -1 );
						}
					}
				return m_FontFamTable;
			}
		}

		/// <summary>
		/// Null when sFontName is not a family key in the table.
		/// </summary>
		internal FontInfo FontInfo { get { return (FontInfo) FontFamTable [sFontName]; } }

		internal int SpaceWidth { get { return FontInfo.GetSpaceWidth ( this ); } }

		internal static string GetFontNameFromChSet ( byte bcSet )
		{
			string sName;

			// 0–127 index the base table and 128 and up index the supplementary one, e.g. 133
			// gives index 5, "WP IconicSymbolsB"; numbers past either table's end throw.
			if ( bcSet < 128 )
				sName = m_sBaseFontNames [bcSet];
			else
				sName = m_sSupplFontNames [bcSet - 128];
			return sName;
		}

		// 1252 and 42 are treated as default code page
		internal int CodePage
		{
			get
			{
				if ( nCodePage == 1252 || nCodePage == 42 )
					return 0;
				return nCodePage;
			}
			set { nCodePage = value; }
		}

		// WP char set # for font name; 0 if not found or code page is set
		internal byte DpChSet
		{
			get
			{
				byte bcSet = 0;
				byte nLen = (byte) m_sSupplFontNames.Length;

				if ( CodePage == 0 )
				{
					// Supplementary names are matched exactly and first, because base entry 30,
					// "WP ", is a prefix of every WP name.
					for ( byte i = 0; i < nLen && bcSet == 0; i ++ )
						if ( m_sSupplFontNames [i] == sFontName )
							bcSet = (byte) ( i + 128 );

					nLen = (byte) m_sBaseFontNames.Length;
					// Prefix match in ascending order, so a specific name such as "WP Greek" (8)
					// wins before the "WP " catch-all at 30.
					for ( byte i = 0; i < nLen && bcSet == 0; i ++ )
						if ( m_sBaseFontNames [i] != "" && sFontName.StartsWith ( m_sBaseFontNames [i] ) )
							bcSet = i;
				}
				return bcSet;
			}
		}

		public override string ToString()
		{
			return sFontName + ( bBold ? " (bold)" : "" ) + ( bItalic ? " (italic)" : "" ) + " " + nSize + " tw";
		}
	}
}
