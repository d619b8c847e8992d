/*
 * Parses and formats section numbers in many styles: Arabic cardinals and ordinals, single, double
 * and w/x/y letters, digit-letter mixes, Roman numerals and spelled-out words. Each style pairs a
 * parser, which reads from the start of a text, with a formatter, which writes an order back. The
 * Roman and word styles look up per-thread tables loaded from Jargons into OrderPairSetManager
 * buckets, sorted by OrderPairsCompare so longer entries are tried first. TextToStyle runs the
 * parsers in a fixed order, and the first non-zero result decides the style.
 * SectionNumbersAreConsecutiveForNumeration judges whether one SectionNumberText follows another,
 * and a typed element list and a comparer support callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Configuration;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Buckets OrderPair entries by the lower-cased first character of their joined text, so a
	/// lookup only scans the entries that could start the given text. AllOrderPair keeps every
	/// entry in insertion or sorted order, and each entry also sits in exactly one bucket.
	/// </summary>
	public class OrderPairSetManager
	{
		public List<OrderPair> AllOrderPair { get; private set; }

		private readonly Dictionary<char, List<OrderPair>> _dict = new Dictionary<char, List<OrderPair>>();
		/// <summary>
		/// Returned for texts whose first character has no bucket. The one instance is shared by
		/// every such call, so callers must not add to it.
		/// </summary>
		private readonly List<OrderPair> _emptyOrderPairList = new List<OrderPair>();

		public OrderPairSetManager()
		{
			AllOrderPair = new List<OrderPair>();
		}

		public void Clear()
		{
			AllOrderPair.Clear();
			_dict.Clear();
		}

		public string FirstChars
		{
			get
			{
				// Concatenates the bucket keys in dictionary enumeration order, e.g. buckets for
				// 't' and 'f' give "tf" or "ft". An entry with empty joined text adds '\0'.
				return _dict.Keys.Aggregate(String.Empty, (current, key) => current + key);
			}
		}

		/// <summary>
		/// Sorts the full list and every bucket with the same comparer, so both scans and lookups
		/// see the same precedence.
		/// </summary>
		public void Sort(IComparer<OrderPair> comparer)
		{
			AllOrderPair.Sort(comparer);

			foreach (List<OrderPair> val in _dict.Values)
			{
				val.Sort(comparer);				
			}
		}

		public void Add(OrderPair orderPair)
		{
			// Text with no characters falls into the '\0' bucket; otherwise "Twelve" and "twelve"
			// share the 't' bucket.
			char key = HashKey(orderPair.TextWordsJoined);

			AllOrderPair.Add(orderPair);
			if (!_dict.ContainsKey(key))
			{
				_dict[key] = new List<OrderPair>();
			}
			_dict[key].Add(orderPair);
		}

		public List<OrderPair> GetPossibleOrderPairMatchesFor(string text)
		{
			// Uses the same key rule as Add, so lookups are case-insensitive on the first
			// character only. The rest of the match is left to OrderPair.IsMatch.
			char key = HashKey(text);
			if (!_dict.ContainsKey(key))
			{
				return _emptyOrderPairList;
			}
			return _dict[key];
		}

		private static char HashKey(string text)
		{
			if (text.Length <= 0)
				return '\0';
			return Char.ToLower(text[0]);
		}
	}

	public class SectionNumber
	{
		/// <summary>
		/// Parser contract: reads from the start of aText and returns a non-zero order on a match,
		/// moving aText past the consumed characters. On a 0 result aText is left unchanged.
		/// </summary>
		public delegate int OrderFunc_t(ref string aText);
		public delegate string TextFunc_t(int aOrder);

		/// <summary>
		/// Order in which TextToStyle tries the parsers. The order decides ambiguous inputs: "x" is
		/// taken as AlphaX 1 before Roman or Alpha can claim it, and "2c" is rejected by
		/// ArabicCardinal because a letter follows, so DigitAlpha reads it as 203.
		/// </summary>
		private static readonly SectionNumberStyle[] s_styles = new[]
		{
			SectionNumberStyle.ArabicCardinal,
			SectionNumberStyle.AlphaY,
			SectionNumberStyle.AlphaX,
			SectionNumberStyle.AlphaW,
			SectionNumberStyle.Roman,
			SectionNumberStyle.Alpha,
			SectionNumberStyle.DoubleAlpha,
			SectionNumberStyle.DigitAlpha,
			SectionNumberStyle.AlphaDigit,
			SectionNumberStyle.ArabicOrdinal,
			SectionNumberStyle.General,
			SectionNumberStyle.TextOrdinal,
			SectionNumberStyle.TextCardinal
		};

		/// <summary>
		/// Each thread builds and loads its own tables, so no locking is needed. The cost is one
		/// load per thread.
		/// </summary>
		[ThreadStatic]
		private static IAEReadOnlyDictionary<JargonTypes, OrderPairSetManager> _orderMap;
		[ThreadStatic]
		private static bool _bLoadedMaps;

		/// <summary>
		/// Lazily creates one empty manager for each table-backed style. LoadMaps fills them on
		/// first use.
		/// </summary>
		public static IAEReadOnlyDictionary<JargonTypes, OrderPairSetManager> OrderMap
		{
			get
			{
				// set dictionary + OrderPairSetManager for each type
				if (_orderMap == null)
				{
					var orderMap = new AEReadOnlyDictionary<JargonTypes, OrderPairSetManager>
					{
						{JargonTypes.ROMANSECTION, new OrderPairSetManager()},
						{JargonTypes.TEXTSECTION, new OrderPairSetManager()},
						{JargonTypes.ORDINALTEXTSECTION, new OrderPairSetManager()}
					};
					_orderMap = orderMap;
				}
				return _orderMap;
			}
		}

		public static int RomanToCardinal(ref string aText)
		{
			return MapTextToOrdinal(ref aText, JargonTypes.ROMANSECTION);
		}

		public static string RomanFromCardinal(int aOrder)
		{
			return MapOrdinalToText(aOrder, JargonTypes.ROMANSECTION);
		}

		public static int TextToCardinal(ref string aText)
		{
			return MapTextToOrdinal(ref aText, JargonTypes.TEXTSECTION);
		}

		public static string TextFromCardinal(int aOrder)
		{
			return MapOrdinalToText(aOrder, JargonTypes.TEXTSECTION);
		}

		public static int TextToOrdinal(ref string aText)
		{
			return MapTextToOrdinal(ref aText, JargonTypes.ORDINALTEXTSECTION);
		}

		public static string TextFromOrdinal(int aOrder)
		{
			return MapOrdinalToText(aOrder, JargonTypes.ORDINALTEXTSECTION);
		}

		/// <summary>
		/// "21st," gives 21 and leaves ",". For "112th" the tens digit is '1', so the suffix must
		/// be "th". A wrong suffix, or a letter, digit or '_' right after it, yields 0. The text
		/// must extend at least one character past the suffix, because that character is read
		/// unchecked.
		/// </summary>
		public static int NumberToOrdinal(ref string aText)
		{
			if (!Char.IsDigit(aText[0]))
				return 0;
			int idx = 1;
			while (Char.IsDigit(aText[idx]))
				++idx;

			string suffix;
			if (2 <= idx && '1' == aText[idx - 2])
				suffix = "th";
			else switch (aText[idx - 1])
			{
				case '1': suffix = "st"; break;
				case '2': suffix = "nd"; break;
				case '3': suffix = "rd"; break;
				default: suffix = "th"; break;
			}
			if (!aText.Substring(idx).StartsWith(suffix, StringComparison.OrdinalIgnoreCase))
				return 0;
			char nxt = aText[idx + suffix.Length];
			if (Char.IsLetterOrDigit(nxt) || '_' == nxt)
				return 0;
			int res = 0;
			int outVal;
			if (Int32.TryParse(aText.Substring(0, idx), out outVal))
				res = outVal;
			aText = aText.Substring(idx + suffix.Length);
			return res;
		}

		public static string NumberFromOrdinal(int aOrder)
		{
			string res;
			// Teens take "th" regardless of the last digit: 112 gives "112th" while 122 gives
			// "122nd" and 23 gives "23rd".
			if (11 <= aOrder % 100 && aOrder % 100 <= 19)
				res = string.Format("{0}th", Convert.ToString(aOrder));
			else if (1 == aOrder % 10)
				res = string.Format("{0}st", Convert.ToString(aOrder));
			else if (2 == aOrder % 10)
				res = string.Format("{0}nd", Convert.ToString(aOrder));
			else if (3 == aOrder % 10)
				res = string.Format("{0}rd", Convert.ToString(aOrder));
			else
				res = string.Format("{0}th", Convert.ToString(aOrder));
			return res;
		}

		/// <summary>
		/// Reads a run of digits that must not be followed by a letter or '_', so "12a" is left to
		/// DigitAlpha or General. "0" yields 0, which means no match. A run too large for an int is
		/// clamped to Int32.MaxValue rather than failing.
		/// </summary>
		public static int NumberToCardinal(ref string aText)
		{
			if (!Char.IsDigit(aText[0]))
				return 0;
			int idx = 1;
			while (true)
			{
				char ch = aText[idx];
				if (Char.IsDigit(ch))
				{
					++idx;
					continue;
				}
				if (Char.IsLetter(ch) || '_' == ch)
					return 0;
				break;
			}

			int res;
			try
			{
				res = Convert.ToInt32(aText.Substring(0, idx));
				if (res <= 0)
					return 0;
			}
			catch (OverflowException)
			{
				res = Int32.MaxValue;
			}
			aText = aText.Substring(idx);
			return res;
		}

		public static string NumberFromCardinal(int aOrder)
		{
			return Convert.ToString(aOrder);
		}

		/// <summary>
		/// 'c' or 'C' gives 3. A following letter, digit or '_' rejects the match, so "ab" is not
		/// read as 'a'. The text needs at least two characters.
		/// </summary>
		public static int LetterToOrdinal(ref string aText)
		{
			if (Char.IsLetter(aText[0]))
			{
				if (Char.IsLetterOrDigit(aText[1]) || '_' == aText[1])
					return 0;
				int res = Char.ToLower(aText[0]) - 'a' + 1;
				aText = aText.Substring(1);
				return res;
			}
			return 0;
		}

		public static string LetterFromOrdinal(int aOrder)
		{
			return Convert.ToString((char)('a' + aOrder - 1));
		}

		/// <summary>
		/// Maps w..z to 1..4, e.g. "y)" gives 3. The single-letter boundary rule is the same as in
		/// LetterToOrdinal.
		/// </summary>
		public static int WXYZLetterToOrdinal(ref string aText)
		{
			var ch = Char.ToLower(aText[0]);
			if ('w' <= ch && ch <= 'z')
			{
				char nxt = aText[1];
				if (Char.IsLetterOrDigit(nxt) || '_' == nxt)
					return 0;
				int res = ch - 'w' + 1;
				aText = aText.Substring(1);
				return res;
			}
			return 0;
		}

		public static string WXYZLetterFromOrdinal(int aOrder)
		{
			return Convert.ToString((char)('w' + aOrder - 1));
		}

		/// <summary>
		/// Maps x..z to 1..3, so "x" gives 1 where WXYZLetterToOrdinal would give 2.
		/// </summary>
		public static int XYZLetterToOrdinal(ref string aText)
		{
			var ch = Char.ToLower(aText[0]);
			if ('x' <= ch && ch <= 'z')
			{
				char nxt = aText[1];
				if (Char.IsLetterOrDigit(nxt) || '_' == nxt)
					return 0;
				int res = ch - 'x' + 1;
				aText = aText.Substring(1);
				return res;
			}
			return 0;
		}

		public static string XYZLetterFromOrdinal(int aOrder)
		{
			return Convert.ToString((char)('x' + aOrder - 1));
		}

		/// <summary>
		/// Maps y..z to 1..2.
		/// </summary>
		public static int YZLetterToOrdinal(ref string aText)
		{
			var ch = Char.ToLower(aText[0]);
			if ('y' <= ch && ch <= 'z')
			{
				char nxt = aText[1];
				if (Char.IsLetterOrDigit(nxt) || '_' == nxt)
					return 0;
				int res = ch - 'y' + 1;
				aText = aText.Substring(1);
				return res;
			}
			return 0;
		}

		public static string YZLetterFromOrdinal(int aOrder)
		{
			return Convert.ToString((char)('y' + aOrder - 1));
		}

		/// <summary>
		/// A doubled letter is numbered after the 26 single letters: "bb" gives 2 + 26 = 28. The
		/// two letters must have the same case, so "Bb" does not match.
		/// </summary>
		public static int DoubleLetterToOrdinal(ref string aText)
		{
			char ch = aText[0];
			if (Char.IsLetter(ch) && ch == aText[1])
			{
				if (Char.IsLetterOrDigit(aText[2]) || '_' == aText[2])
					return 0;
				int res = Char.ToLower(ch) - 'a' + 1 + 26;
				aText = aText.Substring(2);
				return res;
			}
			return 0;
		}

		/// <summary>
		/// Inverse of DoubleLetterToOrdinal: 28 gives 'b' twice.
		/// </summary>
		public static string DoubleLetterFromOrdinal(int aOrder)
		{
			return Convert.ToString((char)('a' + aOrder - 27)) + Convert.ToString((char)('a' + aOrder - 27));
		}

		public static int DigitAlphaToOrdinal(ref string aText)
		{
			if (Char.IsDigit(aText[0]) && Char.IsLetter(aText[1]))
			{
				if (Char.IsLetterOrDigit(aText[2]) || '_' == aText[2])
					return 0;
				// The digit weighs 100 and the letter adds its alphabet position: "2c" gives 200 +
				// 3 = 203.
				int res = 100*(aText[0] - '0') + Char.ToLower(aText[1]) - 'a' + 1;
				aText = aText.Substring(2);
				return res;
			}
			return 0;
		}

		public static string DigitAlphaFromOrdinal(int aOrder)
		{
			// 203 splits into 203 / 100 = 2 and 203 % 100 = 3, so the result is "2c".
			return Convert.ToString(aOrder/100) + Convert.ToString((char)('a' + aOrder%100 - 1));
		}

		public static int AlphaDigitToOrdinal(ref string aText)
		{
			if (Char.IsLetter(aText[0]) && Char.IsDigit(aText[1]))
			{
				if (Char.IsLetterOrDigit(aText[2]) || '_' == aText[2])
					return 0;
				// The letter weighs 100 and the digit adds its value: "c2" gives 300 + 2 = 302.
				int res = 100*(Char.ToLower(aText[0]) - 'a' + 1) + aText[1] - '0';
				aText = aText.Substring(2);
				return res;
			}
			return 0;
		}

		public static string AlphaDigitFromOrdinal(int aOrder)
		{
			// 302 gives letter 302 / 100 = 3, which is 'c', and digit 302 % 10 = 2, so the result
			// is "c2".
			return Convert.ToString((char)('a' + aOrder/100 - 1)) + Convert.ToString(aOrder%10);
		}

		/// <summary>
		/// Accepts any run that starts with a digit and continues with letters or digits, such as
		/// "12ab". A '_' rejects the run. Every match returns 1, so the order carries no position
		/// information for this style.
		/// </summary>
		public static int GeneralToOrdinal(ref string aText)
		{
			if (!Char.IsDigit(aText[0]))
				return 0;
			int idx = 1;
			while (true)
			{
				char ch = aText[idx];
				if (Char.IsDigit(ch) || Char.IsLetter(ch))
				{
					++idx;
					continue;
				}
				if ('_' == ch)
					return 0;
				break;
			}

			aText = aText.Substring(idx);
			return 1;
		}

		public static string GeneralFromOrdinal(int aOrder)
		{
			// A fixed placeholder returned for any order, since General numbers keep no value.
			return "<alphaNumeric section>";
		}

		/// <summary>
		/// Styles are tried in s_styles order. aNumber is overwritten at every attempt, so on
		/// Unknown it is 0, and only the winning parser advances aText.
		/// </summary>
		public static SectionNumberStyle TextToStyle(ref string aText, ref int aNumber)
		{
			for (int idx = 0; idx < s_styles.Length; ++idx)
			{
				aNumber = OrderFunc(s_styles[idx])(ref aText);
				if (aNumber != 0)
				{
					return s_styles[idx];
				}
			}
			return SectionNumberStyle.Unknown;
		}

		/// <summary>
		/// Accepts an optional leading '-' followed by digits with at most one '.': "-3.5" is true
		/// and "3.5.1" is false. An empty string throws on the first index.
		/// </summary>
		public static bool IsRationalNumber(string aCh)
		{
			int idx = 0;
			if (aCh[idx] == '-')
				idx += 1;

			bool dot = false;
			for (; idx < aCh.Length; ++idx)
			{
				if (!Char.IsDigit(aCh[idx]))
					if (!dot && aCh[idx] == '.')
						dot = true;
					else
						return false;
			}
			return true;
		}

		/// <summary>
		/// Moves aChIndex past at most aMaxSpaces whitespace characters and returns true once a
		/// non-whitespace character is reached. With aMaxSpaces 2, "a  b" from index 1 stops at 3.
		/// A third space makes the loop end, so the index is restored and false returned. Reaching
		/// the end of the string while skipping throws.
		/// </summary>
		public static bool SkipSpaces(string aText, ref int aChIndex, int aMaxSpaces)
		{
			int begin = aChIndex;
			int skippedSpacesCount = 0;
			while (skippedSpacesCount <= aMaxSpaces)
			{
				if (!Char.IsWhiteSpace(aText[aChIndex]))
				{
					return true;
				}
				++skippedSpacesCount;
				++aChIndex;
			}

			aChIndex = begin;
			return false;
		}

		public static bool SkipAllowedPartSpaces(string aText, ref int aChIndex)
		{
			return SkipSpaces(aText, ref aChIndex, GetPartSpaces());
		}

		public static bool SkipAllowedPunctSpaces(string aText, ref int aChIndex)
		{
			return SkipSpaces(aText, ref aChIndex, GetPunctuationSpaces());
		}

		public static bool ParseNumber(ref string aStr, out int aWordCount, int aMaxSpacesBetweenParts)
		{
			uint val;
			return ParseNumber(ref aStr, out aWordCount, aMaxSpacesBetweenParts, out val);
		}

		public static bool ParseNumber(ref string aStr, out int aWordCount)
		{
			// Two spaces between digit groups is the default limit.
			return ParseNumber(ref aStr, out aWordCount, 2);
		}

		/// <summary>
		/// Reads a section number with optional ',' or space separated groups. The first group may
		/// have any length and later groups must have exactly three digits. aVal joins all the
		/// digits: "1,234" gives 1234 with aWordCount 3, counting the comma. A leading '0' or a
		/// non-digit start fails. A letter straight after a digit fails, but after spaces it ends
		/// the number. Scanning needs a stop character before the end of the text, and '\0' is one.
		/// </summary>
		public static bool ParseNumber(ref string aStr, out int aWordCount, int aMaxSpacesBetweenParts, out uint aVal)
		{
			aWordCount = 0;
			int res = 0;
			aVal = 0;
			if (String.IsNullOrEmpty(aStr) || !Char.IsDigit(aStr[0]) || '0' == aStr[0])
			{
				return false;
			}
			var digits = "";
			uint digitCount = 0;
			string original = aStr;
			int idx = 0;
			int numOfSeparated3DigitParts = 0;
			int numOfDigits = 0;
			int numOfSpaces = 0;
			bool sepExist = false;
			bool lastIsSep = false;
			for (;;)
			{
				// aStr is reset to the current position on each pass, so after a break it starts
				// at the character that stopped the scan. A false return after this point also
				// leaves aStr moved.
				aStr = original.Substring(idx);
				char ch = original[idx];
				if (Char.IsDigit(ch))
				{
					// A fourth digit in any group after the first rejects the whole text, e.g.
					// "1,2345".
					if (numOfSeparated3DigitParts > 1 && numOfDigits >= 3)
					{
						return false;
					}
					if (numOfDigits == 0)
					{
						if (sepExist && !lastIsSep)
						{ //323,a23 is not section 323
							break;
						}
						// A separator just before this group counts as its own word, so "1,234"
						// gives 3 and "1 234" gives 2.
						if (lastIsSep)
							++res;
						++numOfSeparated3DigitParts;
						++res;
						numOfSpaces = 0;
						lastIsSep = false;
					}
					numOfDigits++;
					digits += ch;
					++digitCount;
				}
				else if (Char.IsWhiteSpace(ch) || ',' == ch || ch == '\0')
				{
					if (numOfDigits > 0)
					{
						// On closing a group: "12 34" fails here because its second group has two
						// digits, while a first group of any length passes.
						if (3 != numOfDigits && 1 != numOfSeparated3DigitParts)
							return false;
						numOfDigits = 0;
						numOfSpaces = 0;
					}
					if (ch == '\0')
						break;
					if (Char.IsWhiteSpace(ch))
					{
						// More than aMaxSpacesBetweenParts spaces in a row ends the number and
						// leaves aStr at the extra space.
						if (numOfSpaces >= aMaxSpacesBetweenParts)
							break;
						++numOfSpaces;
					}
					if (',' == ch)
					{
						// Two commas with no digits between end the number at the second comma.
						if (lastIsSep)
						{
							break;
						}
						sepExist = true;
						lastIsSep = true;
						numOfSpaces = 0;
					}
				}
				else
				{
					// After spaces a word ends the number, as in "12 of". Directly after a digit
					// or comma the text is rejected.
					if (numOfSpaces > 0)
						break;
					return false;
				}
				++idx;
			}
			if (digitCount == 0)
				return false;
			aWordCount = res;
			try
			{
				// All digits are joined without separators. If the result exceeds uint, aVal is 0
				// but the parse still counts as a success.
				aVal = Convert.ToUInt32(digits);
			}
			catch
			{
				aVal = 0;
			}
			return true;
		}

		/// <summary>
		/// Runs at most once per thread. Each table line is "order::text" and becomes an OrderPair.
		/// Sorting afterwards puts multi-word and longer entries first, so IsMatch tries the
		/// longest candidate before its prefixes.
		/// </summary>
		private static void LoadMaps()
		{
			if (_bLoadedMaps)
				return;
			ClearMaps();

			var keys = OrderMap.Keys.ToList();
			foreach (JargonTypes type in keys)
			{
				OrderPairSetManager set = OrderMap[type];
				var mapList = Jargons.Instance.GetSectionNumberMap(type);
				foreach (string str in mapList)
				{
					var parts = new StringList(str, "::");
					int aOrder = Convert.ToInt32(parts[0]);
					var newPair = new OrderPair(parts[1], aOrder);
					set.Add(newPair);
				}
				set.Sort(new OrderPairsCompare());
			}
			_bLoadedMaps = true;
		}

		private static void ClearMaps()
		{
			foreach (OrderPairSetManager set in OrderMap.Values)
				set.Clear();
		}

		/// <summary>
		/// Returns the order of the first entry in the candidate bucket that matches, and IsMatch
		/// advances aText only on that match.
		/// </summary>
		private static int MapTextToOrdinal(ref string aText, JargonTypes jargonType)
		{
			LoadMaps();
			List<OrderPair> possibleMatches = OrderMap[jargonType].GetPossibleOrderPairMatchesFor(aText);
			foreach (OrderPair pair in possibleMatches)
			{
				if (pair.IsMatch(ref aText))
				{
					// A stored order of 0 would read as no match to callers, so it is reported as
					// 123456 instead.
					if (pair.Order == 0)
						return 123456;
					return pair.Order;
				}
			}
			return 0;
		}

		private static string MapOrdinalToText(int aOrder, JargonTypes jargonType)
		{
			LoadMaps();

			// Takes the first entry with that order in sorted order, which favours the entry with
			// the most words and then the longest text. An order with no entry is logged and
			// thrown.
			var collection = from aPair in
								 OrderMap[jargonType].AllOrderPair
							 where aPair.Order == aOrder
							 select aPair;
			foreach (OrderPair pair in collection)
			{
				return pair.TextWordsJoined;
			}

			var msg = "Error: MapOrdinalToText failed. Ordinal: " + aOrder + "not found in map.";
			Logger.Logger.Error(msg);
			throw new GeneralAnalyzerException(msg);
		}

		/// <summary>
		/// Maps each style to its formatter. Unknown, or any style not listed, is logged and throws
		/// GeneralAnalyzerException.
		/// </summary>
		public static TextFunc_t TextFunc(SectionNumberStyle aStyle)
		{
			switch (aStyle)
			{
				case SectionNumberStyle.ArabicCardinal:
					return NumberFromCardinal;
				case SectionNumberStyle.ArabicOrdinal:
					return NumberFromOrdinal;
				case SectionNumberStyle.TextCardinal:
					return TextFromCardinal;
				case SectionNumberStyle.TextOrdinal:
					return TextFromOrdinal;
				case SectionNumberStyle.Alpha:
					return LetterFromOrdinal;
				case SectionNumberStyle.DoubleAlpha:
					return DoubleLetterFromOrdinal;
				case SectionNumberStyle.Roman:
					return RomanFromCardinal;
				case SectionNumberStyle.DigitAlpha:
					return DigitAlphaFromOrdinal;
				case SectionNumberStyle.AlphaDigit:
					return AlphaDigitFromOrdinal;
				case SectionNumberStyle.AlphaW:
					return WXYZLetterFromOrdinal;
				case SectionNumberStyle.AlphaX:
					return XYZLetterFromOrdinal;
				case SectionNumberStyle.AlphaY:
					return YZLetterFromOrdinal;
				case SectionNumberStyle.General:
					return GeneralFromOrdinal;
			}

			var msg = "Error: Section number style not found. Style: " + aStyle.ToString();
			Logger.Logger.Error(msg);
			throw new GeneralAnalyzerException(msg);
		}

		/// <summary>
		/// Maps each style to its parser and has the same failure rule. TextToStyle never reaches
		/// the throw because s_styles holds only listed styles.
		/// </summary>
		public static OrderFunc_t OrderFunc(SectionNumberStyle aStyle)
		{
			switch (aStyle)
			{
				case SectionNumberStyle.ArabicCardinal:
					return NumberToCardinal;
				case SectionNumberStyle.ArabicOrdinal:
					return NumberToOrdinal;
				case SectionNumberStyle.TextCardinal:
					return TextToCardinal;
				case SectionNumberStyle.TextOrdinal:
					return TextToOrdinal;
				case SectionNumberStyle.Roman:
					return RomanToCardinal;
				case SectionNumberStyle.Alpha:
					return LetterToOrdinal;
				case SectionNumberStyle.DoubleAlpha:
					return DoubleLetterToOrdinal;
				case SectionNumberStyle.DigitAlpha:
					return DigitAlphaToOrdinal;
				case SectionNumberStyle.AlphaDigit:
					return AlphaDigitToOrdinal;
				case SectionNumberStyle.AlphaW:
					return WXYZLetterToOrdinal;
				case SectionNumberStyle.AlphaX:
					return XYZLetterToOrdinal;
				case SectionNumberStyle.AlphaY:
					return YZLetterToOrdinal;
				case SectionNumberStyle.General:
					return GeneralToOrdinal;
			}

			var msg = "Error: Section number style not found. Style: " + aStyle.ToString();
			Logger.Logger.Error(msg);
			throw new GeneralAnalyzerException(msg);
		}

		public static bool SectionNumbersAreConsecutiveForNumeration(SectionNumberText a, SectionNumberText b,
			bool bOrderDifferenceMustBeOne, bool bFixStyles, NumerationNode nodeAtB)
		{
			// The shorter overloads fill in bCheckAlphaDigit true, bNumerating false and
			// checkItemFive false, and leave unset arguments as null or false.
			return SectionNumbersAreConsecutiveForNumeration(a, b, bOrderDifferenceMustBeOne, bFixStyles, nodeAtB, true, false, false);
		}

		public static bool SectionNumbersAreConsecutiveForNumeration(SectionNumberText a, SectionNumberText b,
			bool bOrderDifferenceMustBeOne, bool bFixStyles)
		{
			return SectionNumbersAreConsecutiveForNumeration(a, b, bOrderDifferenceMustBeOne, bFixStyles, null, true, false, false);
		}

		public static bool SectionNumbersAreConsecutiveForNumeration(SectionNumberText a, SectionNumberText b,
			bool bOrderDifferenceMustBeOne)
		{
			return SectionNumbersAreConsecutiveForNumeration(a, b, bOrderDifferenceMustBeOne, false, null, true, false, false);
		}

		public static bool SectionNumbersAreConsecutiveForNumeration(SectionNumberText a, SectionNumberText b)
		{
			return SectionNumbersAreConsecutiveForNumeration(a, b, true, false, null, true, false, false);
		}

		//Find if b's parts follow a's parts. When they don't and we are not numerating,
		//single-part numbers are retried as Roman and as x/y/z letters; bFixStyles keeps
		//the style that made them follow.
		public static bool SectionNumbersAreConsecutiveForNumeration(SectionNumberText a, SectionNumberText b,
			bool bOrderDifferenceMustBeOne, bool bFixStyles, NumerationNode nodeAtB, bool bCheckAlphaDigit, bool bNumerating, bool checkItemFive)
		{
			if (b.CanFollow(a, 1, bOrderDifferenceMustBeOne, bCheckAlphaDigit, checkItemFive))
			{
				return true;
			}
			if (!bNumerating)
			{
				// The style retries below only apply to single-part numbers such as "i" followed
				// by "ii", not to multi-part ones.
				if (1 != a.PartCount || 1 != b.PartCount)
				{
					return false;
				}

				NumerationNode nodeNext = null;
				if (nodeAtB != null)
				{
					nodeNext = FirstNumberedNodeAfter(nodeAtB);
				}
				// When the next numbered node already follows b in b's current style, that style
				// is confirmed, so b is not reinterpreted and the pair is judged not consecutive.
				if (nodeNext != null && nodeNext.NodeText.CanFollow(b,1,bOrderDifferenceMustBeOne))
				{
					return false;
				}

				// Works on copies with the style overridden, so a and b keep their styles unless
				// bFixStyles is set and a retry succeeds. Roman is tried before AlphaX.
				var romanA = new SectionNumberTextPart(a.FirstPart) {Style = SectionNumberStyle.Roman};
				if (romanA.Valid)
				{
					var romanB = new SectionNumberTextPart(b.FirstPart) {Style = SectionNumberStyle.Roman};
					if (romanB.Valid && romanB.CanFollow(romanA, 1, bOrderDifferenceMustBeOne))
					{
						if (bFixStyles)
						{
							a.FirstPart.Style = SectionNumberStyle.Roman;
							b.FirstPart.Style = SectionNumberStyle.Roman;
						}
						return true;
					}
				}

				var alphaXA = new SectionNumberTextPart(a.FirstPart) { Style = SectionNumberStyle.AlphaX };
				if (alphaXA.Valid)
				{
					var alphaXB = new SectionNumberTextPart(b.FirstPart) { Style = SectionNumberStyle.AlphaX };
					if (alphaXB.Valid && alphaXB.CanFollow(alphaXA, 1, bOrderDifferenceMustBeOne))
					{
						if (bFixStyles)
						{
							a.FirstPart.Style = SectionNumberStyle.AlphaX;
							b.FirstPart.Style = SectionNumberStyle.AlphaX;
						}
						return true;
					}
				}
			}

			return false;
		}

		public SectionNumber()
		{
		}

		/// <summary>
		/// Walks Next links past nodes that are not numbered and returns the first numbered one, or
		/// null when the list ends.
		/// </summary>
		private static NumerationNode FirstNumberedNodeAfter(NumerationNode node)
		{
			if (node == null)
				return null;
			do
			{
				node = (NumerationNode)node.Next;
			} while (node != null && !node.IsNumbered);
			return node;
		}

		private static int GetPartSpaces()
		{
			return Configuration.Configuration.Instance.DocumentAnalysis_SectionReferenceSpacing;
		}

		private static int GetPunctuationSpaces()
		{
			return Configuration.Configuration.Instance.DocumentAnalysis_SectionNumberPunctSpacing;
		}

	}

	/// <summary>
	/// Sorts by word count descending, then joined-text length descending, then order ascending. A
	/// two-word entry therefore precedes a one-word entry, and an entry precedes a shorter one that
	/// is its prefix, which lets first-match lookups pick the longest text.
	/// </summary>
	public sealed class OrderPairsCompare : IComparer<OrderPair>
	{
		public int Compare(OrderPair aPair, OrderPair bPair)
		{
			if (ReferenceEquals(aPair, null))
			{
				if (ReferenceEquals(bPair, null))
					return 0;
				return -bPair.Order;
			}
			if (ReferenceEquals(bPair, null))
				return aPair.Order;

			int compRes = bPair.TextWords.Count - aPair.TextWords.Count;
			if (compRes != 0)
				return compRes;
			compRes = bPair.TextWordsJoined.Length - aPair.TextWordsJoined.Length;
			if (compRes != 0)
				return compRes;
			// The subtraction assumes orders stay small enough not to overflow.
			return aPair.Order - bPair.Order;
		}
	}

	/// <summary>
	/// One table entry: the words of a spelled-out number and its order. TextWordsJoined serves as
	/// the bucket key and as the formatted text.
	/// </summary>
	public class OrderPair
	{
		public StringList TextWords { get; private set; }

		public string TextWordsJoined { get; private set; }

		public int Order { get; private set; }

		public OrderPair(string aText, int aOrder)
		{
			TextWords = new StringList(aText);
			TextWordsJoined = TextWords.Join();
			Order = aOrder;
		}

		/// <summary>
		/// Same matching rule as IsMatch, but it copies the remaining text after every word.
		/// </summary>
		public bool IsMatchOld(ref string aText)
		{
			string workWith = aText;
			for (int i = 0; i < TextWords.Count; ++i)
			{
				if (i > 0)
				{
					int sp = 0;
					if (!SectionNumber.SkipSpaces(workWith, ref sp, 2))
						return false;
					workWith = workWith.Substring(sp);
				}
				if (!StringUtil.StartsWithIgnoreCase(workWith, TextWords[i]))
					return false;
				workWith = workWith.Substring(TextWords[i].Length);
			}
			if (Char.IsLetterOrDigit(workWith[0]) || '_' == workWith[0])
				return false;
			aText = workWith;
			return true;
		}

		/// <summary>
		/// Matches the words case-insensitively in sequence, allowing up to two whitespace
		/// characters between words. The character after the last word must not be a letter, digit
		/// or '_', so an entry that is only the start of a longer word fails. aText is advanced
		/// only on success.
		/// </summary>
		public bool IsMatch(ref string aText)
		{
			string workWith = aText;
			if (!StringUtil.StartsWithIgnoreCase(workWith, TextWords[0]))
				return false;
			int idx = TextWords[0].Length;
			int cnt = TextWords.Count;
			for (int i = 1; i < cnt; ++i)
			{
				if (!SectionNumber.SkipSpaces(workWith, ref idx, 2))
					return false;
				if (!StringUtil.StartsWithIgnoreCase(workWith, TextWords[i], idx))
					return false;
				idx += TextWords[i].Length;
			}
			// This read needs at least one character after the match, or indexing throws.
			char ch = workWith[idx];
			if (Char.IsLetterOrDigit(ch) || '_' == ch)
				return false;
			aText = workWith.Substring(idx);
			return true;
		}
	}

	/// <summary>
	/// Typed view over ElementList whose members cast the base results to SectionNumberText. A
	/// stored element of another type makes the cast throw.
	/// </summary>
	public class SectionNumberTextList : ElementList
	{
		public new SectionNumberText this[int index]
		{
			get { return ItemAs<SectionNumberText>(index); }
		}

		public new SectionNumberText Tail
		{
			get { return TailAs<SectionNumberText>(); }
		}

		public new SectionNumberText Head
		{
			get { return HeadAs<SectionNumberText>(); }
		}

		public new SectionNumberText FindWithinLocation(Location srcLocation, out int pos)
		{
			return (SectionNumberText)base.FindWithinLocation(srcLocation, out pos);
		}

		public void CopyFrom(SectionNumberTextList list)
		{
			base.CopyFrom(list);
		}

		public new SectionNumberText MoveToNext(ref int index)
		{
			return MoveToNextAs<SectionNumberText>(ref index);
		}

		public new SectionNumberText MoveToPrev(ref int index)
		{
			return (SectionNumberText)base.MoveToPrev(ref index);
		}

		/// <summary>
		/// Appends rather than clears, so aList may already hold items. Only elements strictly
		/// inside srcLocation are added, and one equal to it is skipped. Returns true only if
		/// something was added.
		/// </summary>
		public bool FindAllWithinLocation(Location srcLocation, ref SectionNumberTextList aList)
		{
			int oldCnt = aList.Count;
			foreach (SectionNumberText unknown in this)
			{
				SectionNumberText t = unknown;
				Location eloc = t.Location;
				if (eloc.ContainedIn(srcLocation) && eloc != srcLocation)
				{
					aList.Add(t);
				}
			}
			return aList.Count > oldCnt;
		}

		public Element GetNextCardinalNumber(Location srcLocation, JargonList jargonList, out int nextCardinalNum)
		{
			// handle (262) (1) (i.e. no ",", " of this section"
			nextCardinalNum = Int32.MinValue;
			// The search begins at the end of srcLocation, or after a closing-parenthesis jargon
			// found there. The number must start exactly at that point.
			Point start = srcLocation.End;
			Jargon potentialJargon = jargonList.FindJargonTypeFrom(JargonTypes.CLOSEPARAEMBEDDED, start, 1);
			if (potentialJargon != null)
			{
				start = potentialJargon.Location.End;
			}
			Element res = FindElementOfTypeAfterInSameSentence(LocationType.NUMBER, start);
			if (res == null || !(res is SectionNumberText) || res.Location.Start != start)
			{
				return null;
			}

			// On earlier returns nextCardinalNum stays Int32.MinValue. Past this point it holds
			// whatever IsUnpunctuatedCardinal wrote.
			if (!(res as SectionNumberText).IsUnpunctuatedCardinal(out nextCardinalNum))
			{
				return null;
			}
			return res;
		}

		/// <summary>
		/// Mirror of GetNextCardinalNumber: looks backward from the start of srcLocation and skips
		/// a closing-parenthesis jargon found there. The number must end exactly at the search
		/// point.
		/// </summary>
		public Element GetPrevCardinalNumber(Location srcLocation, JargonList jargonList, out int prevCardinalNum)
		{
			prevCardinalNum = Int32.MinValue;
			Point end = srcLocation.Start;
			Jargon potentialJargon = jargonList.FindJargonTypeBefore(JargonTypes.CLOSEPARAEMBEDDED, end, 1);
			if (potentialJargon != null)
			{
				end = potentialJargon.Location.Start;
			}
			Element res = FindElementOfTypeBeforeInSameSentence(LocationType.NUMBER, end);
			if (res == null || !(res is SectionNumberText) || res.Location.End != end)
			{
				return null;
			}

			if (!(res as SectionNumberText).IsUnpunctuatedCardinal(out prevCardinalNum))
			{
				return null;
			}
			return res;
		}
	}

	/// <summary>
	/// Orders elements by the order of their last part, ascending, so 2.3 sorts before 1.5. Both
	/// arguments must be SectionNumberText, or the casts throw.
	/// </summary>
	public sealed class CompareSectionNumbers : IComparer<Element>
	{
		public int Compare(Element a, Element b)
		{
			var sectionA = (SectionNumberText)a;
			var sectionB = (SectionNumberText)b;
			return sectionA.LastPart.Order - sectionB.LastPart.Order;
		}
	}
}
