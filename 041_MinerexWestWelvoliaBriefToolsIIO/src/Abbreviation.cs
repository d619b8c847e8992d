/*
 * Wraps abbreviation text in an object that lists can sort by its text, and turns raw input into
 * the stored form. Format keeps only letters and digits, upper-cases them, and rejects input that
 * leaves nothing.
 */
using System;
using System.Text;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
	class AbbreviationFormatException : Exception
	{
		public AbbreviationFormatException()
			: base()
		{
		}
	}

	/// <summary>
	/// Abbreviations are immutable, so we can sort them in lists and not worry.
	/// </summary>
	public class Abbreviation : IComparable
	{
		string _abbreviationText;
		public string Text
		{
			get { return _abbreviationText; }
		}

		public Abbreviation(string abbrev)
		{
			_abbreviationText = abbrev;
		}

		/// <summary>
		/// For example, "f. 2d" becomes "F2D", while "..." leaves the builder empty and throws
		/// AbbreviationFormatException.
		/// </summary>
		public static string Format(string abbrev)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in abbrev)
			{
				if (char.IsLetterOrDigit(c))
				{
					sb.Append(char.ToUpper(c));
				}
			}

			if (sb.Length == 0)
			{
				throw new AbbreviationFormatException();
			}

			return sb.ToString();
		}

		/// <summary>
		/// Passing anything that is not an Abbreviation, including null, throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is Abbreviation)
			{
				Abbreviation abbrev = obj as Abbreviation;

				return _abbreviationText.CompareTo(abbrev._abbreviationText);
			}
			else
			{
				throw new ArgumentException();
			}
		}
	}

	public class UserAbbreviation : Abbreviation
	{
		public UserAbbreviation(string abbrev)
			: base(abbrev)
		{ }
	}
}// end: Minerex.West.Welvolia.BriefToolsII.Options.PubUtils namespace
