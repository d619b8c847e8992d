namespace Minerex.West.FileConverter.FfcWom2003
{
	using System;
	using Minerex.West.Ffc.FfcUtilities;
	using Minerex.West.FileConverter.DpFont;

	class Symbol
	{
		string myFontName = "";
		char myChar = '\x80';

		internal Symbol(FieldCode theFieldCode)
		{
			// Note: in some cases eg. Century Schoolbook program field works w/o any argument 
			// Examples of working code: { SYMBOL 97 [\F "Symbol"] }, { SYMBOL 97 }, { SYMBOL 0038 [\F "Symbol"]}
			if (theFieldCode.Args.Count > 1)
			{
				// Args[1] is parsed as a decimal character code, or as hexadecimal when it starts with
				// "0x", so "0038" gives '&'. Text that is not numeric makes int.Parse throw.
				string theCode = (string)theFieldCode.Args[1];
				if (theCode.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				{
					myChar = (char)int.Parse(theCode.Substring(2), System.Globalization.NumberStyles.HexNumber);
				}
				else
				{
					myChar = (char)int.Parse(theCode);
				}
			}

			// The font comes from the \f switch. Without it the font name stays empty and the
			// current font is kept.
			if (theFieldCode.Keys.Contains("f"))
			{
				myFontName = (string)theFieldCode.Keys["f"];
			}
		}

		internal Symbol(string theFontName, char theChar)
		{
			myFontName = theFontName;
			myChar = theChar;
		}

		internal string Text
		{
			get 
			{ 
				return new string(myChar, 1); 
			}
		}

		internal string FontName
		{
			get 
			{ 
				return myFontName;
			}
		}

		public override string ToString()
		{
			return string.Format("Symbol: {0}, font: {1}", Text, FontName);
		}
	}

	internal class SymbolWrite : IDisposable
	{
		Symbol mySymbol;
		FONT myFont;
		string myFontNamePrev;

		/// <summary>
		/// This changes the shared FONT straight away, so it should be used in a using block so
		/// that Dispose restores the previous name.
		/// </summary>
		internal SymbolWrite(Symbol theSymbol, FONT theFont)
		{
			mySymbol = theSymbol;
			myFont = theFont;
			myFontNamePrev = myFont.FontName;

			if (! Str.IsEmpty(mySymbol.FontName))
			{
				myFont.FontName = mySymbol.FontName;
			}
		}

		public void Dispose()
		{
			Logger.Write(LogLevel.OwnDocumentStructureWriter, "return previous font name {0}", myFontNamePrev);
			myFont.FontName = myFontNamePrev;
		}

		internal Symbol Symbol
		{
			get 
			{
				return mySymbol;
			}
		}

		internal FONT Font
		{
			get 
			{
				return myFont;
			}
		}
	}
}
