/*
 * Holds an element's formatting traits: a caps style, bold/italic/underline/double-underline
 * ranges, and a justification. The default constructor sets every trait to its Unknown value, and
 * CopyFrom copies all six traits from another instance. CompareFormatting builds a bitmask of the
 * caps and range traits that differ, and Equals and == treat a zero mask as equal, so
 * justification never affects equality. Static helpers classify a word's capitalization from its
 * characters; GetWordWithYearCaps also asks the Jargons singleton about words with no capitals.
 */
using System;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class ElementAttributes
    {
        // difference values
        public const int capsDif = 1;
        public const int italicsDif = 2;
        public const int boldDif = 4;
        public const int underlineDif = 8;
        public const int double_underlineDif = 16;

        // members
        private ElementCapsType           m_caps;
        private ElementBiudRange m_italics, m_bold, m_underline, m_double_underline;
        private ElementJustification      m_justification;
        
        #region Get-Set
        public ElementCapsType Caps
        {
            get
            {
                return m_caps;
            }
            set
            {
                m_caps = value;
            }
        }
        public ElementBiudRange Italics
        {
            get
            {
                return m_italics;
            }
            set
            {
                m_italics = value;
            }
        }
        public ElementBiudRange Bold 
        {
            get
            {
                return m_bold;
            }
            set
            {
                m_bold = value;
            }
        }
        public ElementBiudRange Underline
        {
            get
            {
                return m_underline;
            }
            set
            {
                m_underline = value;
            }
        }
        public ElementBiudRange DoubleUnderline
        {
            get
            {
                return m_double_underline;
            }
            set
            {
                m_double_underline = value;
            }
        }
        public ElementJustification Justification 
        {
            get
            {
                return m_justification;
            }
            set
            {
                m_justification = value;
            }
        }
        /// <summary>
        /// True when any range covers all text, or when either underline range is under-text-only.
        /// </summary>
        public bool IsAllOrUnderTextBiud
        {
            get
            {
                return IsAllBiud
                    || Underline == ElementBiudRange.BIUD_UnderTextOnly
                    || DoubleUnderline == ElementBiudRange.BIUD_UnderTextOnly;
            }
        }
        public bool IsAllBiud
        {
            get
            {
                return Italics == ElementBiudRange.BIUD_All
                    || Bold == ElementBiudRange.BIUD_All
                    || Underline == ElementBiudRange.BIUD_All
                    || DoubleUnderline == ElementBiudRange.BIUD_All;
            }
        }
        public bool IsAllCapsOrBiud
        {
            get
            {
                return (Caps == ElementCapsType.AllCaps)
                    || IsAllBiud;
            }
        }
        #endregion

        public ElementAttributes()
        {
            // initialize traits 
            m_caps                  = ElementCapsType.UnknownCaps;
            m_italics               = ElementBiudRange.BIUD_Unknown;
            m_bold                  = ElementBiudRange.BIUD_Unknown;
            m_underline             = ElementBiudRange.BIUD_Unknown;
            m_double_underline      = ElementBiudRange.BIUD_Unknown;
            m_justification         = ElementJustification.UnknownJustify;
        }

        public ElementAttributes(int nParameter, bool bOn)
        {
        }

        public ElementAttributes(ElementAttributes source)
        {
            CopyFrom(source);
        }

        public void CopyFrom(ElementAttributes source)
        {
            m_caps                  = source.Caps;
            m_italics               = source.Italics;
            m_bold                  = source.Bold;
            m_underline             = source.Underline;
            m_double_underline      = source.DoubleUnderline;
            m_justification         = source.Justification;
        }

        /// <summary>
        /// True when at least one of the four ranges holds a value other than None, Some or
        /// Unknown.
        /// </summary>
        public bool IsSpecialBIUD()
        {
            if (IsSpecialBIUD(m_bold) || IsSpecialBIUD(m_italics) || IsSpecialBIUD(m_underline) || IsSpecialBIUD(m_double_underline))
                return true;
            return false;
        }
        public bool IsSpecialBIUD(ElementBiudRange Biud)
        {
            if (Biud == ElementBiudRange.BIUD_None || Biud == ElementBiudRange.BIUD_Some || Biud == ElementBiudRange.BIUD_Unknown)
                return false;
            return true;
        }

        /// <summary>
        /// The casts to object compare references and avoid calling this operator again. Two nulls
        /// are equal, null and non-null are not, and any other pair goes to Equals.
        /// </summary>
        public static bool operator == (ElementAttributes a, ElementAttributes b)
        {
            if ((object)a == null)
                return (object)b == null;
            return a.Equals(b);
        }
        public static bool operator !=(ElementAttributes a, ElementAttributes b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Returns false for null and for objects that are not ElementAttributes, which are never
        /// passed to CompareFormatting.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            ElementAttributes o = obj as ElementAttributes;
            if ((object)o == null)
                return false;


            return CompareFormatting(o) == 0;
        }
        /// <summary>
        /// Only caps and italics are hashed. Equal instances always match on both, so they always
        /// get the same hash. Unchecked lets the arithmetic wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return ((13 * 7 + m_caps.GetHashCode()) * 7 + m_italics.GetHashCode());
            }
        }

        public int CompareFormatting(ElementAttributes majorityFormat)
        {
            return CompareFormatting(majorityFormat, false);
        }
        /// <summary>
        /// With bIgnoreCaps set, a caps difference never sets capsDif. Justification is never
        /// compared. majorityFormat must not be null, because its properties are read directly.
        /// </summary>
        public int CompareFormatting(ElementAttributes majorityFormat, bool bIgnoreCaps)
        {
            int nResult = 0;

            if (!bIgnoreCaps && m_caps != majorityFormat.Caps)
                nResult |= capsDif;
            if (m_italics != majorityFormat.Italics)
                nResult |= italicsDif;
            if (m_bold != majorityFormat.Bold)
                nResult |= boldDif;
            if (m_underline != majorityFormat.Underline)
                nResult |= underlineDif;
            if (m_double_underline != majorityFormat.DoubleUnderline)
                nResult |= double_underlineDif;

            return nResult;
        }

        /// <summary>
        /// Counts the uppercase characters and classifies the word from that count. "hello" gives
        /// NoCaps, "HELLO" AllCaps, "Hello" InitialCaps and "hEllo" SomeCaps. Digits are not
        /// uppercase, so "2020" gives NoCaps. word must not be null.
        /// </summary>
        public static ElementCapsType GetWordCaps(string word)
        {
            ElementCapsType caps;
            int nCaptialized = 0;
            for (int i = 0; i < word.Length; i++)
            {
                if (Char.IsUpper(word[i]))
                    nCaptialized++;
            }
            // The zero count is tested first, so an empty string returns NoCaps and word[0] is
            // never read.
            if (nCaptialized == 0)
                caps = ElementCapsType.NoCaps;
            else if (nCaptialized == word.Length)
                caps = ElementCapsType.AllCaps;
            else if (Char.IsUpper(word[0]))
                caps = ElementCapsType.InitialCaps;
            else
                caps = ElementCapsType.SomeCaps;

            return caps;
        }
        /// <summary>
        /// Only a NoCaps result is refined. A word found as natural-number jargon becomes YearCaps;
        /// otherwise a stop word becomes StopCaps. All other results are returned unchanged.
        /// </summary>
        public static ElementCapsType GetWordWithYearCaps(string word)
        {
            ElementCapsType caps = GetWordCaps(word);
            if (caps == ElementCapsType.NoCaps)
            {
                if (Jargons.Instance.FindJargon(JargonTypes.NaturalNumberJargon, word))
                    caps = ElementCapsType.YearCaps;
                else if (Jargons.Instance.WordEncoder.IsStopWord(word) == true)
                {
                    caps = ElementCapsType.StopCaps;
                }
            }

            return caps;
        }
    }
}
