/*
 * Maps location types to highlight colors for Word. A single character is read as a base-36 digit
 * and cast to EnumLocationType. A location type selects a color name from the user preferences,
 * and a color name selects a Word.WdColor value. The string returned by GetBmColorAsString is the
 * kind of input GetBmColor takes, while GetBmLocationType stands apart from both.
 */
using System;

using AI = Minerex.West.Welvolia.Configuration;
using Word = Minerex.West.Welvolia.Interop.Word;


namespace Minerex.West.Common.Utilities
{
	//================================================
	// Single element option colors.
	//================================================
	public static class Colors
	{
		/// <summary>
		/// Reads c as one base-36 digit. Digits give 0-9 and letters give 10 upward in either case,
		/// so 'a' or 'A' gives 10 (Provision) and 'z' gives 35 (FlexElement), the last member. Any
		/// other character still yields a number, for example '-' gives -42, and the cast does not
		/// check that such a member exists.
		/// </summary>
		public static EnumLocationType GetBmLocationType( char c )
		{
			int i = 0;
			if ( Char.IsDigit( c ) )
				i = c - '0';
			else
				i = ( Char.ToLower( c ) - 'a' ) + 0x0A;

			return (EnumLocationType)i;
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so "Red" or " red" falls to the default. Both
		/// "none" and an unknown name return 0, so the result alone cannot tell them apart.
		/// </summary>
		public static Word.WdColor GetBmColor( string sColor )
		{
			Word.WdColor wdColor = 0;
			switch ( sColor )
			{
				case "aqua":
					wdColor = (Word.WdColor)0xCCCC33; break;
				case "blue":
					wdColor = (Word.WdColor)0xFF0000; break;
				case "brown":
					wdColor = (Word.WdColor)0x3399; break;
				case "bright green":
					wdColor = (Word.WdColor)0x00FF00; break;
				case "gray":
					wdColor = (Word.WdColor)0xE6E6E6; break;
				case "green":
					wdColor = (Word.WdColor)0x008000; break;
				case "lavender":
					wdColor = (Word.WdColor)0xFF99CC; break;
				case "light orange":
					wdColor = (Word.WdColor)0x0099FF; break;
				case "lime":
					wdColor = (Word.WdColor)0x00CC99; break;
				case "none":
					wdColor = (Word.WdColor)0x00; break;
				case "olive green":
					wdColor = (Word.WdColor)0x003333; break;
				case "orange":
					wdColor = (Word.WdColor)0x0066FF; break;
				case "pink":
					wdColor = (Word.WdColor)0xFF00FF; break;
				case "plum":
					wdColor = (Word.WdColor)0x663399; break;
				case "purple":
					wdColor = (Word.WdColor)0x800080; break;
				case "red":
					wdColor = (Word.WdColor)0x0000FF; break;
				case "rose":
					wdColor = (Word.WdColor)0xCC99FF; break;
				case "sea green":
					wdColor = (Word.WdColor)0x669933; break;
				case "sky blue":
					wdColor = (Word.WdColor)0xFFCC00; break;
				case "teal":
					wdColor = (Word.WdColor)0x808000; break;
				default:
					wdColor = 0; break;
			}

			return wdColor;
		}

		//============================================
		// GetBmColorAsString
		//============================================
		//--------------------------------------------
		// Purpose
		//--------------------------------------------
		// Relates a location type to the color name
		// stored in the user preferences.
		//--------------------------------------------
		// Parameters
		//--------------------------------------------
		// locationType, which location type to look for
		// userPrefsKey, the preference key holding the colors
		//============================================
		public static string GetBmColorAsString( EnumLocationType locationType, AI.IPreferenceKey userPrefsKey )
		{
			string sColorBM = string.Empty;
			// Aliases such as REFLAW share the value of LawRef, so they land in the same case.
			// Each case casts the preference value to string: a null passes through as null, and a
			// non-string value throws InvalidCastException.
			switch ( locationType )
			{
				case EnumLocationType.ConformingPhrase:
					sColorBM = (string)userPrefsKey.GetValue( "colorConformingPhrase" );
					break;
				case EnumLocationType.DefinedTerm:
					sColorBM = (string)userPrefsKey.GetValue( "colorDefinedTerm" );
					break;
				case EnumLocationType.Definition:
					sColorBM = (string)userPrefsKey.GetValue( "colorDefinition" );
					break;
				case EnumLocationType.NonConformingPhrase:
					sColorBM = (string)userPrefsKey.GetValue( "colorNonConformingPhrase" );
					break;
				case EnumLocationType.Incompletion:
					sColorBM = (string)userPrefsKey.GetValue( "colorOpenIssue" );
					break;
				case EnumLocationType.CaseRef:
					sColorBM = (string)userPrefsKey.GetValue( "colorRefCase" );
					break;
				case EnumLocationType.XdocRef:
					sColorBM = (string)userPrefsKey.GetValue( "colorRefDoc" );
					break;
				case EnumLocationType.LawRef:
					sColorBM = (string)userPrefsKey.GetValue( "colorRefLaw" );
					break;
				case EnumLocationType.Citation:
					sColorBM = (string)userPrefsKey.GetValue( "colorRefSecondary" );
					break;
				case EnumLocationType.ProvRef:
					sColorBM = (string)userPrefsKey.GetValue( "colorRefSection" );
					break;
				case EnumLocationType.Label:
					sColorBM = (string)userPrefsKey.GetValue( "colorSection" );
					break;
				// Types with no preference key, such as Date or Provision, get "black". GetBmColor
				// has no case for that name and turns it into 0.
				default:
					sColorBM = "black";
					break;
			}

			return sColorBM;
		}
	}
}
