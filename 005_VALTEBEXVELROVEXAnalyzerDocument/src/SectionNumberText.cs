/*
 * Parses a section-number string such as "(a)" or "12.5" into a chain of SectionNumberTextPart
 * objects, and answers structural questions about that chain for the rest of the analyzer. SetText
 * takes the number apart in a fixed order. It removes one enclosing pair of parentheses or
 * brackets into an outer punctuation, passes the inner text to the part parser, and may merge one
 * more trailing part. It then moves a lone part's double punctuation up to the outer level and
 * recomputes the numeric and percentage fields. Punctuation can sit either on the whole number or
 * on a single part, and SetText, Merge and MoveUpDoublePunct move it between the two. Edits such
 * as RemovePrefix, RemoveSuffix and Merge recompute the derived rational state afterwards. Spacing
 * and punctuation flags come from the Configuration singleton each time Init runs.
 */
using System;
using System.Globalization;
using System.Security;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using System.Linq;

namespace VALTEBEX.VELROVEX.Analyzer.Document {
#region Class SectionNumberText
    /// <summary>
    /// The parts form a linked list reached through Next, starting at m_textPart. Every query below
    /// walks that list, or indexes it through the part's own indexer.
    /// </summary>
    public class SectionNumberText : Element
    {
        /// <summary>
        /// Largest order a single-part Arabic number in double parentheses or brackets may have and
        /// still start an embedded provision. For example, "(999)" qualifies and "(1000)" does not.
        /// </summary>
        public const int MAX_ALLOWED_EMBEDDED_PROV_ORDER = 999;
        /// <summary>
        /// Punctuation that wraps the whole number, such as DoubleParen for "(a)". It is kept apart
        /// from each part's own Punctuation.
        /// </summary>
        SectionNumberPunctuation m_punctuation = new SectionNumberPunctuation();
        /// <summary>
        /// Head of the part chain. FirstPart and TextPart both expose this same object, and Valid
        /// and PartCount are read from it.
        /// </summary>
        SectionNumberTextPart m_textPart = new SectionNumberTextPart();
        bool m_startsProv = false;
        bool m_isPseudoNumber = false;
        /// <summary>
        /// Only set through DisambiguationFlags and cleared by Invalidate. CopyFrom does not copy
        /// it.
        /// </summary>
        int m_disambigFlags = 0;
        NumerationNode m_node;
        bool m_isSecRef = false;
        bool m_isFollowedByCap = false;
        bool m_isFollowedByHyphen = false;
        bool m_isAtEndOfPara = false;
        bool m_isBeforeLineBreak = false;
        bool m_isRational = false;
        bool m_isPercentage = false;
        bool m_isAttachmentLabel = false;
        /// <summary>
        /// Reset to empty by Invalidate and copied by CopyFrom. The only other access in this class
        /// is through the properties.
        /// </summary>
        string m_fullText = string.Empty, m_precedUnitText = string.Empty, m_followUnitText = string.Empty, m_unitCategory = string.Empty;
        /// <summary>
        /// Numeric value set by CheckForRational. It is divided by 100 for a percentage and negated
        /// for double parentheses or brackets.
        /// </summary>
        double m_rationalValue = 0;
        bool m_isFollowedByPercent = false;

        Jargon m_precedingJargon = null;
        /// <summary>
        /// Maximum number of consecutive spaces SetText tolerates between characters, read from
        /// DocumentAnalysis_SectionReferenceSpacing. A longer run inside a bracketed number
        /// invalidates it.
        /// </summary>
        int m_partSpaces = 1;
        /// <summary>
        /// Configuration flag that makes a trailing ")" or "]" able to start an embedded provision
        /// in CanStartEmbeddedProv.
        /// </summary>
        bool m_closeParenStartsEmbeddedProv = false;
        /// <summary>
        /// These three flags decide whether brackets and the two quote forms count as wrapping
        /// punctuation in SetText. They also control whether the double-part lookahead runs for
        /// each form.
        /// </summary>
        bool m_recognizeBrackets = false;
        bool m_recognizeQuote = false;
        bool m_recognizeDblQuote = false;

        public SectionNumberPunctuation Punctuation
        {
            get { return m_punctuation; }
            set { m_punctuation = value; }
        }

        /// <summary>
        /// Returns the same object as TextPart. Replacing it replaces the whole chain, not just its
        /// first element.
        /// </summary>
        public SectionNumberTextPart FirstPart
        {
            get { return m_textPart; }
            set { m_textPart = value; }
        }
        public SectionNumberTextPart TextPart
        {
            get { return m_textPart; }
            set { m_textPart = value; }
        }

        /// <summary>
        /// Indexes the chain at PartCount - 1, so it depends on the part's indexer and on PartCount
        /// agreeing.
        /// </summary>
        public SectionNumberTextPart LastPart
        {
            get { return m_textPart[this.PartCount - 1]; }
        }
        public string FullText
        {
            get { return m_fullText; }
            set { m_fullText = value; }
        }
        public string PrecedUnitText
        {
            get { return m_precedUnitText; }
            set { m_precedUnitText = value; }
        }
        public string FollowUnitText
        {
            get { return m_followUnitText; }
            set { m_followUnitText = value; }
        }
        public string UnitCategory
        {
            get { return m_unitCategory; }
            set { m_unitCategory = value; }
        }
        public Jargon PrecedingJargon
        {
            get { return m_precedingJargon; }
            set { m_precedingJargon = value; }
        }

        public NumerationNode Node
        {
            get { return m_node; }
            set { m_node = value; }
        }
        public bool StartsProv { get { return m_startsProv; } set { m_startsProv = value; } }
        public bool IsPseudoNumber { get { return m_isPseudoNumber; } set { m_isPseudoNumber = value; } }
        public bool IsFollowedByCap { get { return m_isFollowedByCap; } set { m_isFollowedByCap = value; } }
        public bool IsFollowedByHyphen { get { return m_isFollowedByHyphen; } set { m_isFollowedByHyphen = value; } }
        public bool IsAtEndOfParagraph { get { return m_isAtEndOfPara; } set { m_isAtEndOfPara = value; } }
        public bool BeforeLineBreak { get { return m_isBeforeLineBreak; } set { m_isBeforeLineBreak = value; } }
        public bool Rational { get { return m_isRational; } set { m_isRational = value; } }
        public bool IsPercentage { get { return m_isPercentage; } set { m_isPercentage = value; } }
        public bool IsSecRef { get { return m_isSecRef; } set { m_isSecRef = value; } }
        public bool FollowedByPercent { get { return m_isFollowedByPercent; } set { m_isFollowedByPercent = value; } }
        public bool IsAttachmentLabel { get { return m_isAttachmentLabel; } set { m_isAttachmentLabel = value; } }
        public double RationalValue { get { return m_rationalValue; } set { m_rationalValue = value; } }
        public int DisambiguationFlags { get { return m_disambigFlags; } set { m_disambigFlags = value; } }        
        /// <summary>
        /// Validity is taken entirely from the first part, which Invalidate clears.
        /// </summary>
        public bool Valid { get { return m_textPart.Valid; } }
        public int PartCount { get { return m_textPart.PartCount; } }
        /// <summary>
        /// Read-only positional access that delegates to the head part's indexer. GetPart does the
        /// same.
        /// </summary>
        public SectionNumberTextPart this[int i]
        {
            get
            {
                return m_textPart[i];
            }
        }        
        /// <summary>
        /// Init clears all state and loads the configuration flags, so every constructor starts
        /// from the same empty, invalid state.
        /// </summary>
        public SectionNumberText()
        {
            Init();
        }
        /// <summary>
        /// Parses aText right away and discards SetText's return value. Read Valid afterwards to
        /// learn whether parsing succeeded.
        /// </summary>
        public SectionNumberText(string aText)
        {
            Init();
            SetText(aText);
        }
        /// <summary>
        /// Same as the string constructor, but passes SetText's return value out through
        /// aTextAfter: -1 for null text, 0 when invalidated after parsing, or the part parser's end
        /// offset. aText itself is not changed.
        /// </summary>
        public SectionNumberText(ref string aText, ref int aTextAfter)
        {
            Init();
            aTextAfter = SetText(aText);
        }
        /// <summary>
        /// Builds a one-part number straight from a style, a part punctuation and an order, then
        /// lets the part render its text. The outer punctuation stays None because Init cleared it.
        /// </summary>
        public SectionNumberText(SectionNumberStyle aStyle, SectionNumberPunctuation aPunct, int aOrder)
        {
            Init();
            m_textPart.Order = aOrder;
            m_textPart.NumStyle = aStyle;
            m_textPart.Punctuation = aPunct;
            m_textPart.Valid = true;
            m_textPart.BuildText();
        }

        /// <summary>
        /// Delegates to CopyFrom(source), which clears this object and reloads the configuration
        /// before copying.
        /// </summary>
        public SectionNumberText(SectionNumberText source)
        {
            CopyFrom(source);
        }
        /// <summary>
        /// Init runs first, so any field the two-argument overload does not copy ends up at its
        /// cleared value. Those fields are the node, the disambiguation flags, the preceding
        /// jargon, and the cap, end-of-paragraph and line-break flags.
        /// </summary>
        public void CopyFrom(SectionNumberText source)
        {
            Init();
            CopyFrom(source, true);
        }
        /// <summary>
        /// Does nothing when aSource is this object, which makes self-copying a no-op. The part
        /// chain is copied through the part's own CopyFrom, while the outer punctuation and the
        /// flags listed below are assigned directly.
        /// </summary>
        public void CopyFrom(SectionNumberText aSource, bool bCopyInstance)
        {
            if (aSource != this)
            {
                base.CopyFrom(aSource);

                m_punctuation = aSource.Punctuation;
                m_textPart.CopyFrom(aSource.FirstPart);
                m_startsProv = aSource.StartsProv;
                m_isSecRef = aSource.IsSecRef;
                m_isRational = aSource.Rational;
                m_rationalValue = aSource.RationalValue;
                m_isPercentage = aSource.IsPercentage;
                m_isFollowedByPercent = aSource.FollowedByPercent;
                m_isAttachmentLabel = aSource.IsAttachmentLabel;
                m_isPseudoNumber = aSource.IsPseudoNumber;
                this.m_fullText = aSource.FullText;
                this.m_precedUnitText = aSource.PrecedUnitText;
                this.m_followUnitText = aSource.FollowUnitText;
                this.m_unitCategory = aSource.UnitCategory;
            }
        }

        /// <summary>
        /// Uses '.' as the separator the parts put between unpunctuated parts.
        /// </summary>
        public string GetText()
        {
            return GetText('.');
        }

        /// <summary>
        /// Wraps the parts' joined text in the outer punctuation and adds '%' when IsPercentage is
        /// set. For example, DoubleParen around part text "a" gives "(a)". DoubleQuote writes
        /// single quote marks and DoubleDblQuote writes double ones. None, or any per-part
        /// punctuation value, adds nothing.
        /// </summary>
        public string GetText(char aNoPunctSepChar)
        {
            string lLeftPunct = string.Empty, lRightPunct = string.Empty;
            switch (m_punctuation)
            {
                case SectionNumberPunctuation.DoubleParen:
                    lLeftPunct = "(";
                    lRightPunct = ")";
                    break;
                case SectionNumberPunctuation.DoubleBracket:
                    lLeftPunct = "[";
                    lRightPunct = "]";
                    break;
                case SectionNumberPunctuation.DoubleQuote:
                    lLeftPunct = "'";
                    lRightPunct = "'";
                    break;
                case SectionNumberPunctuation.DoubleDblQuote:
                    lLeftPunct = "\"";
                    lRightPunct = "\"";
                    break;
                case SectionNumberPunctuation.None:
                default:
                    break;
            }

            StringBuilder lRet = new StringBuilder();
            lRet.Append(lLeftPunct);
            lRet.Append(m_textPart.GetWholeText(aNoPunctSepChar));
            lRet.Append(lRightPunct);
            if (IsPercentage)
            {
                lRet.Append('%');
            }

            return lRet.ToString();
        }

        /// <summary>
        /// Returns -1 for null text and 0 when the number was invalidated after part parsing.
        /// Otherwise it returns the end offset reported by the part parser. Outer punctuation is
        /// reset here, and a bracket pair only becomes outer punctuation once its matching closer
        /// is found.
        /// </summary>
        public int SetText(string aText)
        {
            if (aText == null)
            {
                return -1;
            }

            int lTextAfter = 0;

            m_punctuation = SectionNumberPunctuation.None;
            string lText = aText;
            char lMustBeMatchedBy = '\0';
            string lAfterText = string.Empty;
            // Only "(" always opens a wrapping pair. "[" does so only when brackets are enabled in
            // the configuration, and every other first character leaves lMustBeMatchedBy at '\0',
            // so the scan below is skipped.
            switch (aText[0])
            {
                case '(':
                    lMustBeMatchedBy = ')';
                    break;
                case '[':
                    if (m_recognizeBrackets)
                        lMustBeMatchedBy = ']';
                    break;
                default:
                    break;
            }

            if (lMustBeMatchedBy != '\0')
            {
                // lMatch counts nested openers of the same kind, so only the closer that brings
                // the depth back to zero ends the number. For example, in "(a(1))" the scan skips
                // the first ")" and stops at the second.
                uint lMatch = 0;
                char lOpen = aText[0];
                for (int i = 1; i < aText.Length; i++)
                {
                    char lChar = aText[i];
                    // Skips up to m_partSpaces spaces before the next significant character. It
                    // stops at the last character so that i never passes the end of the text.
                    for (int bounds = m_partSpaces, count = 0; count < bounds && ' ' == lChar; count++)
                    {
                        if (i + 1 >= aText.Length) // Contract
                            break;
                        lChar = aText[++i];
                    }
                    // Still looking at a space means the run was longer than allowed. The number
                    // is cleared and the scan position is returned as the result.
                    if (' ' == lChar)
                    {
                        Invalidate();
                        return i;
                    }
                    if (lOpen == lChar)
                    {
                        lMatch++;
                    }
                    else if (lMustBeMatchedBy == lChar)
                    {
                        if (lMatch > 0)
                        {
                            lMatch--;
                        }
                        else
                        {
                            // Only the "(" and "[" cases can be reached here, because those are
                            // the only openers that set lMustBeMatchedBy. "[" also needs brackets
                            // enabled in the configuration.
                            switch (aText[0])
                            {
                                case '(':
                                    m_punctuation = SectionNumberPunctuation.DoubleParen;
                                    break;
                                case '[':
                                    if (m_recognizeBrackets)
                                        m_punctuation = SectionNumberPunctuation.DoubleBracket;
                                    break;
                                case '\'':
                                    if (m_recognizeQuote)
                                        m_punctuation = SectionNumberPunctuation.DoubleQuote;
                                    break;
                                case '"':
                                    if (m_recognizeDblQuote)
                                        m_punctuation = SectionNumberPunctuation.DoubleDblQuote;
                                    break;
                                default:
                                    break;
                            }

                            // Keeps only the text between the brackets and ends it with a '\0'
                            // marker. lAfterText starts at the closing character. For "(a) x" with
                            // i = 2, lText becomes "a\0" and lAfterText becomes ") x".
                            lText = lText.Substring(1, i - 1) + '\0';
                            lAfterText = aText.Substring(i);
                            break;
                        }
                    }
                }
            }

            // The part parser fills the chain from lText, sets lTextAfter, and returns the text it
            // did not consume.
            string lRemaining = m_textPart.SetText(lText, ref lTextAfter);
            // When a bracket pair was removed and the leftover is the '\0' marker, lRemaining is
            // taken from aText at lTextAfter + 1. This maps the leftover back onto the original
            // string, so the closer check below compares real characters.
            if(!string.IsNullOrEmpty(lAfterText) && !string.IsNullOrEmpty(lRemaining) && StringUtil.IsCharacter(lRemaining, '\0') && lTextAfter > -1)
            {
                lRemaining = aText.Substring(lTextAfter + 1);
            }

            // QuickFix: If text part is invalid then return early,
            //  prevent block further below from crashing due to
            //  m_textPart being invalid e.g. StyleCss.lItemRel.
            if (!this.Valid)
            {
                return 0;
            }
            // The leftover must begin with the same closing character found during the scan, and
            // that character is dropped. On a mismatch the whole number is invalidated and 0 is
            // returned.
            if (!string.IsNullOrEmpty(lAfterText))
            {
                if (lRemaining[0] != lAfterText[0])
                {
                    Invalidate();
                    return 0;
                }
                lRemaining = lRemaining.Substring(1);
            }

            //ISSUE: 492
            bool lCheckDoublePunct = false;
            // Decides whether to look for a second part right after the closing character.
            // DoubleParen always does. The bracket and quote forms also require particular
            // configuration flags to be enabled.
            switch (m_punctuation)
            {
                case SectionNumberPunctuation.DoubleParen:
                    lCheckDoublePunct = true;
                    break;
                case SectionNumberPunctuation.DoubleBracket:
                    lCheckDoublePunct = m_recognizeBrackets && m_recognizeQuote && m_recognizeDblQuote;
                    break;
                case SectionNumberPunctuation.DoubleQuote:
                    lCheckDoublePunct = m_recognizeQuote && m_recognizeDblQuote;
                    break;
                case SectionNumberPunctuation.DoubleDblQuote:
                    lCheckDoublePunct = m_recognizeDblQuote;
                    break;
                default:
                    break;
            }

            if (lCheckDoublePunct)
            {
                // A wrapped number whose parts already carry their own parentheses or brackets is
                // rejected outright.
                if (HasPartWithParenOrBracket())
                {
                    Invalidate();
                    return 0;
                }

                // The lookahead only runs when the chain has one part with no punctuation of its
                // own. Only then can the outer punctuation be pushed down onto it before merging.
                if (m_textPart.Next == null && m_textPart.Punctuation == SectionNumberPunctuation.None)
                {
                    int lRemainingSpace = 0;

                    // ISSUE:633/901: Remove leading space(s) and "a"
                    string lRemainingTemp = lRemaining;
                    // Counts up to m_partSpaces leading spaces. lRemainingSpace records whether
                    // any space separated the closer from the next token.
                    while (lRemainingTemp[lRemainingSpace] == ' '
                        && lRemainingSpace < m_partSpaces)
                    {
                        lRemainingSpace++;
                    }
                    lRemainingTemp = lRemainingTemp.Substring(lRemainingSpace);

                    if (lRemainingTemp.Length > 0 && lRemainingTemp[0] != ' ') // If non-space/non-end of line character
                    {
                        SectionNumberTextPart lPart = new SectionNumberTextPart();
                        int lPartTextAfter = 0;
                        lRemaining = lPart.SetText(lRemainingTemp, ref lPartTextAfter);
                        // A lone letter "a" (either case) reached after a space is not taken as a
                        // second part. For example, "(1) a" keeps one part, while "(1)a" may gain
                        // "a" as a second part.
                        if (lPart.Valid
                            && lRemainingSpace > 0
                            && StringUtil.IsCharacterIgnoreCase(lPart.Text, 'a'))
                        {
                            lPart.Invalidate();
                        }
                        // On success the outer punctuation moves onto the first part and the
                        // parsed part is merged after it, so "(1)" followed by a part becomes a
                        // two-part chain. lRemaining was already replaced by this attempt's
                        // leftover, even if the part was rejected.
                        if (lPart.Valid)
                        {
                            m_textPart.Punctuation = m_punctuation;
                            m_punctuation = SectionNumberPunctuation.None;
                            m_textPart.Merge(lPart, 0);
                        }
                    }
                }
            }

            // If the chain still has one part carrying double punctuation, that punctuation goes
            // back to the outer level.
            MoveUpDoublePunct();

            // Skips at most one space before testing for '%'. CheckForRational reads the result to
            // decide whether the value is a percentage.
            string lTempRemaining = lRemaining;
            if (' ' == lTempRemaining[0])
                lTempRemaining = lTempRemaining.Substring(1);
            m_isFollowedByPercent = ('%' == lTempRemaining[0]);

            // Recomputed last, so the rational fields reflect the final punctuation and percent
            // flag.
            CheckForRational();
            return lTextAfter;
        }

        /// <summary>
        /// True if the outer punctuation or any part's punctuation is set.
        /// </summary>
        public bool IsPunctuated()
        {
            if (m_punctuation != SectionNumberPunctuation.None)
                return true;
            for (SectionNumberTextPart lPart = m_textPart; null != lPart; lPart = lPart.Next)
            {
                if (lPart.Punctuation != SectionNumberPunctuation.None)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Looks only at per-part punctuation and ignores the outer m_punctuation. Any left, right
        /// or double parenthesis or bracket counts.
        /// </summary>
        public bool HasPartWithParenOrBracket()
        {
            for (SectionNumberTextPart lPart = m_textPart; null != lPart; lPart = lPart.Next)
            {
                SectionNumberPunctuation lPunct = lPart.Punctuation;
                switch (lPunct)
                {
                    case SectionNumberPunctuation.LeftParen:
                    case SectionNumberPunctuation.RightParen:
                    case SectionNumberPunctuation.DoubleParen:
                    case SectionNumberPunctuation.LeftBracket:
                    case SectionNumberPunctuation.RightBracket:
                    case SectionNumberPunctuation.DoubleBracket:
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Exact match on one punctuation value, checked on each part in order. Outer punctuation
        /// is not checked.
        /// </summary>
        public bool HasPartWithPunct(SectionNumberPunctuation aVal)
        {
            for (SectionNumberTextPart lPart = m_textPart; null != lPart; lPart = lPart.Next)
            {
                if (lPart.Punctuation == aVal)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the last part has order 1 and parenthesis or bracket punctuation,
        /// and the loop finds no such punctuation on the parts before it.
        /// </summary>
        public bool LastPartMayBeRemoved()
        {
            SectionNumberTextPart lLast = new SectionNumberTextPart(this.LastPart);
            if (1 != lLast.Order)
                return false;
            SectionNumberPunctuation lPunct = lLast.Punctuation;

            switch (lPunct)
            {
                case SectionNumberPunctuation.LeftParen:
                case SectionNumberPunctuation.RightParen:
                case SectionNumberPunctuation.DoubleParen:
                case SectionNumberPunctuation.LeftBracket:
                case SectionNumberPunctuation.RightBracket:
                case SectionNumberPunctuation.DoubleBracket:
                    break;
                default:
                    return false;
            }

            for (SectionNumberTextPart lPart = m_textPart; lLast != lPart; lPart = lPart.Next)
            {
                SectionNumberPunctuation lLocalPunct = lPart.Punctuation;
                switch (lLocalPunct)
                {
                    case SectionNumberPunctuation.LeftParen:
                    case SectionNumberPunctuation.RightParen:
                    case SectionNumberPunctuation.DoubleParen:
                    case SectionNumberPunctuation.LeftBracket:
                    case SectionNumberPunctuation.RightBracket:
                    case SectionNumberPunctuation.DoubleBracket:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Accepts exactly three parts. The first two are Arabic cardinals, the first followed by a
        /// right dot and the second unpunctuated. The third is a text ordinal of order 3 with no
        /// punctuation or a right dash.
        /// </summary>
        public bool LastOrdinalPartMayBeRemoved()
        {
            if (this.PartCount != 3)
                return false;

            SectionNumberStyle lFirstNum = this.GetPart(0).Style;
            SectionNumberStyle lSecondNum = this.GetPart(1).Style;
            SectionNumberPunctuation lFirstPunct = this.GetPart(0).Punctuation;
            SectionNumberPunctuation lSecondPunct = this.GetPart(1).Punctuation;
            // This check on the first part's punctuation is repeated in the combined condition
            // below. Failing either one returns false.
            if (SectionNumberPunctuation.RightDot != lFirstPunct)
                return false;

            if (SectionNumberStyle.ArabicCardinal != lFirstNum
                || SectionNumberStyle.ArabicCardinal != lSecondNum
                || lFirstPunct != SectionNumberPunctuation.RightDot
                || lSecondPunct != SectionNumberPunctuation.None)
            {
                return false;
            }

            SectionNumberTextPart lLast = new SectionNumberTextPart(this.LastPart);
            if (3 != lLast.Order)
                return false;
            SectionNumberPunctuation lLastPunct = lLast.Punctuation;
            if (lLastPunct != SectionNumberPunctuation.None
                && lLastPunct != SectionNumberPunctuation.RightDash)
            {
                return false;
            }
            SectionNumberStyle lLastNum = lLast.Style;
            if (lLastNum != SectionNumberStyle.TextOrdinal)
                return false;

            return true;
        }

        /// <summary>
        /// Uses the same first two parts as the ordinal check. The third must be an unpunctuated
        /// text cardinal of order 1 whose text starts with an uppercase letter, so "One" passes and
        /// "one" fails.
        /// </summary>
        public bool LastCardinalPartMayBeRemoved()
        {
            if (this.PartCount != 3)
                return false;

            SectionNumberStyle lFirstNum = this.GetPart(0).Style;
            SectionNumberStyle lSecondNum = this.GetPart(1).Style;
            SectionNumberPunctuation lFirstPunct = this.GetPart(0).Punctuation;
            SectionNumberPunctuation lSecondPunct = this.GetPart(1).Punctuation;
            if (SectionNumberPunctuation.RightDot != lFirstPunct)
                return false;

            if (SectionNumberStyle.ArabicCardinal != lFirstNum
                || SectionNumberStyle.ArabicCardinal != lSecondNum
                || lFirstPunct != SectionNumberPunctuation.RightDot
                || lSecondPunct != SectionNumberPunctuation.None)
            {
                return false;
            }

            SectionNumberTextPart lLast = new SectionNumberTextPart(this.LastPart);
            if (1 != lLast.Order)
                return false;
            SectionNumberPunctuation lPunct = lLast.Punctuation;
            if (lPunct != SectionNumberPunctuation.None)
            {
                return false;
            }
            SectionNumberStyle lLastNum = lLast.Style;
            if (lLastNum != SectionNumberStyle.TextCardinal)
                return false;

            //ISSUE: 697
            string lLastNumText = lLast.Text;
            if (string.IsNullOrEmpty(lLastNumText)
                || !Char.IsUpper(lLastNumText[0]))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches an unpunctuated Arabic cardinal followed by a text cardinal in double
        /// parentheses. Both out values stay int.MinValue when this returns false.
        /// </summary>
        public bool IsArabicParenCardinal(out int cardinalNum, out int arabicNum)
        {
            cardinalNum = arabicNum = int.MinValue;

            if (this.PartCount != 2)
                return false;

            SectionNumberStyle lFirstNum = this.GetPart(0).Style;
            SectionNumberPunctuation lFirstPunct = this.GetPart(0).Punctuation;
            if (SectionNumberStyle.ArabicCardinal != lFirstNum
                || lFirstPunct != SectionNumberPunctuation.None)
            {
                return false;
            }

            SectionNumberTextPart lLast = new SectionNumberTextPart(this.LastPart);
            SectionNumberPunctuation lLastPunct = lLast.Punctuation;
            if (SectionNumberPunctuation.DoubleParen != lLastPunct)
                return false;
            SectionNumberStyle lLastNum = lLast.Style;
            if (lLastNum != SectionNumberStyle.TextCardinal)
                return false;

            arabicNum = this.GetPart(0).Order;
            cardinalNum = lLast.Order;

            return true;
        }

        /// <summary>
        /// With two parts, the first must be an unpunctuated text cardinal. With more parts, every
        /// part before the last must form a word cardinal. The last part must be an Arabic cardinal
        /// in double parentheses. cardinalNum can already be set when a later check on the last
        /// part returns false.
        /// </summary>
        public bool IsCardinalParenArabic(out int cardinalNum, out int arabicNum)
        {
            cardinalNum = arabicNum = int.MinValue;

            SectionNumberTextPart lLast;
            SectionNumberPunctuation lLastPunct;
            if (this.PartCount == 2)
            {
                SectionNumberStyle lFirstNum = this.GetPart(0).Style;
                SectionNumberPunctuation lFirstPunct = this.GetPart(0).Punctuation;
                if (SectionNumberStyle.TextCardinal != lFirstNum
                    || lFirstPunct != SectionNumberPunctuation.None)
                {
                    return false;
                }
                cardinalNum = this.GetPart(0).Order;
            }
            else
            {
                if (false == IsUnpunctuatedCardinal(true, out cardinalNum))
                {
                    return false;
                }
            }

            lLast = new SectionNumberTextPart(this.LastPart);
            lLastPunct = lLast.Punctuation;
            if (SectionNumberPunctuation.DoubleParen != lLastPunct)
                return false;
            SectionNumberStyle lLastNum = lLast.Style;
            if (lLastNum != SectionNumberStyle.ArabicCardinal)
                return false;

            arabicNum = lLast.Order;

            return true;
        }

        /// <summary>
        /// True when there are at least two parts and every part is a text cardinal with no
        /// punctuation or a right dash.
        /// </summary>
        public bool IsMultiPartUnpunctuatedCardinal()
        {
            int lDummyCardinal;
            return (this.PartCount > 1 && IsUnpunctuatedCardinal(false, out lDummyCardinal));
        }

        public bool IsUnpunctuatedCardinal(out int cardinalNum)
        {
            return IsUnpunctuatedCardinal(false, out cardinalNum);
        }
        /// <summary>
        /// With isPrefix the loop stops at the LastPart object, so the last part is excluded.
        /// Without it, the loop walks the whole chain. Part texts are joined with single spaces, so
        /// "twenty" and "one" become "twenty one", which StringUtil.WordsToNumber converts. The
        /// result is cast to int.
        /// </summary>
        public bool IsUnpunctuatedCardinal(bool isPrefix, out int cardinalNum)
        {
            cardinalNum = int.MinValue;

            StringBuilder cardinalTextBuilder = new StringBuilder();
            SectionNumberTextPart part = m_textPart;
            for (; part != (isPrefix ? LastPart : null); part = part.Next)
            {
                SectionNumberStyle style = part.Style;
                SectionNumberPunctuation punct = part.Punctuation;
                if (SectionNumberStyle.TextCardinal != style
                    || (punct != SectionNumberPunctuation.None
                        && SectionNumberPunctuation.RightDash != punct))
                {
                    return false;
                }
                cardinalTextBuilder.Append(part.Text);
                cardinalTextBuilder.Append(" ");
            }

            cardinalNum = (int)StringUtil.WordsToNumber(cardinalTextBuilder.ToString().TrimEnd());

            return true;
        }

        /// <summary>
        /// Same style and punctuation test as the overload above, without building a number.
        /// </summary>
        public bool IsUnpunctuatedCardinal()
        {
            for (SectionNumberTextPart lPart = m_textPart; lPart != null; lPart = lPart.Next)
            {
                SectionNumberStyle lStyle = lPart.Style;
                SectionNumberPunctuation lPunct = lPart.Punctuation;
                if (SectionNumberStyle.TextCardinal != lStyle
                    || (lPunct != SectionNumberPunctuation.None
                        && SectionNumberPunctuation.RightDash != lPunct))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts a single Arabic cardinal with no punctuation or a right dot, or two Arabic
        /// cardinals joined by a dash whose second part has no punctuation or a right dot. For
        /// example, "12345" and "12345-6789" both pass.
        /// </summary>
        public bool IsZipCode()
        {
            if (this.PartCount == 1 && this.FirstPart.Style == SectionNumberStyle.ArabicCardinal)
            {
                if (this.FirstPart.Punctuation == SectionNumberPunctuation.None || this.FirstPart.Punctuation == SectionNumberPunctuation.RightDot)
                {
                    return true;
                }
            }
            
            if (this.PartCount == 2 && this.FirstPart.Style == SectionNumberStyle.ArabicCardinal && this.FirstPart.Punctuation == SectionNumberPunctuation.RightDash 
                    && this.LastPart.Style == SectionNumberStyle.ArabicCardinal)
            {
                if (this.LastPart.Punctuation == SectionNumberPunctuation.None || this.LastPart.Punctuation == SectionNumberPunctuation.RightDot)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Decided only by the last part.
        /// </summary>
        public bool CanStartList()
        {
            return this.LastPart.CanStartList();
        }

        public SectionNumberTextPart GetPart(int i)
        {
            return m_textPart[i];
        }

        /// <summary>
        /// Percentages never qualify. With an outer closing parenthesis or bracket, the
        /// configuration flag decides. With outer double parentheses or brackets, a single Arabic
        /// part must have order 999 or less, a multi-part word cardinal is rejected, and anything
        /// else is accepted.
        /// </summary>
        public bool CanStartEmbeddedProv()
        {
            if (IsPercentage)
                return false;

            SectionNumberPunctuation lPunct = m_punctuation;
            switch (lPunct)
            {
                case SectionNumberPunctuation.RightParen:
                case SectionNumberPunctuation.RightBracket:
                    return (m_closeParenStartsEmbeddedProv);
                case SectionNumberPunctuation.DoubleParen:
                case SectionNumberPunctuation.DoubleBracket:
                    if (1 == PartCount)
                    {
                        if (SectionNumberStyle.ArabicCardinal == m_textPart.Style)
                        {
                            return (m_textPart.Order <= MAX_ALLOWED_EMBEDDED_PROV_ORDER);
                        }
                    }
                    else
                    {
                        if (IsMultiPartUnpunctuatedCardinal())
                        {
                            return false;
                        }
                    }
                    return true;
            }

            // Handles a single part whose own punctuation is a closing parenthesis or bracket, and
            // only when the flag is on. Arabic cardinals and ordinals are refused, so "1)" returns
            // false while "a)" returns true.
            if (m_closeParenStartsEmbeddedProv
                && (1 == this.PartCount))
            {
                lPunct = this.FirstPart.Punctuation;
                if (lPunct == SectionNumberPunctuation.RightParen
                    || lPunct == SectionNumberPunctuation.RightBracket)
                {
                    SectionNumberStyle lfirstPartStyle = this.FirstPart.Style;
                    switch (lfirstPartStyle)
                    {
                        case SectionNumberStyle.ArabicCardinal:
                        case SectionNumberStyle.ArabicOrdinal:
                            // Changed for ticket 679
                            return false;
                        default:
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Drops the first aCount parts. It builds a copy, copies the part aCount steps along the
        /// chain onto the copy's head, and shifts the copy's start point by the word and character
        /// counts the text lost. The result is copied back through CopyFrom, which resets the
        /// uncopied fields.
        /// </summary>
        public void RemovePrefix(int aCount)
        {
            if (aCount <= 0)
                return;

            int lPartCount = this.PartCount;
            SectionNumberTextPart lNext = new SectionNumberTextPart(this.m_textPart);
            for (int i = 0; i < aCount; i++)
            {
                lNext = lNext.Next;
            }

            SectionNumberText lNewText = new SectionNumberText(this);

            // Prefix parts have been removed from copy.
            lNewText.FirstPart.CopyFrom(lNext);

            string lPreText = this.GetText();
            string lPostText = lNewText.GetText();
            // Both differences compare the rendered text before and after. For example, going from
            // 12 characters and 3 words to 3 characters and 1 word moves the start by 9 characters
            // and 2 words.
            int lWCDiff = StringUtil.GetWordCount(lPreText) - StringUtil.GetWordCount(lPostText);
            int lCCDiff = (lPreText.Length - lPostText.Length);

            // Update location
            Point lStart = lNewText.Location.Start;
            lStart.OffsetWord += lWCDiff;
            lStart.OffsetCharacter += lCCDiff;
            // A single remaining part may hold double punctuation that now belongs at the outer
            // level. It has to move before the rational check reads the outer punctuation.
            lNewText.MoveUpDoublePunct();
            lNewText.CheckForRational();

            Init();
            CopyFrom(lNewText);
        }

        /// <summary>
        /// Removes the last aCount parts from a copy and pulls the copy's end point back by the
        /// lost words and characters. The old length comes from Location.CharsCount and the old
        /// word count from GetElementText. The percent flag is cleared because the removed suffix
        /// may have been the percent sign.
        /// </summary>
        public void RemoveSuffix(int aCount)
        {
            if (aCount <= 0)
                return;

            SectionNumberText newText = new SectionNumberText(this);
            int preCHAR = newText.Location.CharsCount; // original text length.

            // Apply Suffix removal.
            newText.FirstPart.RemoveSuffix(aCount);

            string copyPostText = newText.GetText();

            string baseOriginalText; // without punct.
            GetElementText(out baseOriginalText);
            int WCdiff = StringUtil.GetWordCount(baseOriginalText) - StringUtil.GetWordCount(copyPostText);
            int CHARdiff = preCHAR - copyPostText.Length;

            // Update location
            Point end = newText.Location.End;
            end.OffsetWord -= WCdiff;
            end.OffsetCharacter -= CHARdiff;

            newText.MoveUpDoublePunct();
            newText.m_isFollowedByPercent = false; // suffix might have been %, remove
            newText.CheckForRational();

            Init();
            CopyFrom(newText);
        }

        /// <summary>
        /// Needs at least two parts. A quoted alpha part followed by a Roman part in double
        /// parentheses always splits. Otherwise the first part must be unpunctuated and one of the
        /// word, alpha or Roman styles.
        /// </summary>
        public bool CanBeSplitted()
        {
            if (1 >= this.PartCount) // Only one part, that can't be split
                return false;

            SectionNumberStyle lFirstNum = this.GetPart(0).Style;
            SectionNumberStyle lSecondNum = this.GetPart(1).Style;
            SectionNumberPunctuation lFirstPunct = this.GetPart(0).Punctuation;
            SectionNumberPunctuation lSecondPunct = this.GetPart(1).Punctuation;
            // ISSUE 369
            if (lFirstPunct == SectionNumberPunctuation.LeftQuote && lFirstNum == SectionNumberStyle.Alpha && lSecondNum == SectionNumberStyle.Roman && lSecondPunct == SectionNumberPunctuation.DoubleParen)
            {
                return true;
            }

            if (lFirstPunct != SectionNumberPunctuation.None)
            {
                return false;
            }
            if (lFirstNum != SectionNumberStyle.TextCardinal
                && lFirstNum != SectionNumberStyle.TextOrdinal
                && lFirstNum != SectionNumberStyle.Alpha
                && lFirstNum != SectionNumberStyle.DoubleAlpha
                && lFirstNum != SectionNumberStyle.Roman)
            {
                return false;
            }

            // An unpunctuated word cardinal or ordinal second part splits off whenever its style
            // differs from the first part's style, for example an ordinal word followed by a
            // cardinal word.
            if ((lSecondNum == SectionNumberStyle.TextCardinal || lSecondNum == SectionNumberStyle.TextOrdinal) && lSecondPunct == SectionNumberPunctuation.None)
            {
                if (lSecondNum != lFirstNum)
                {
                    return true;
                }
            }
            //Cardinal styles must be prefixed with (). Ordinal styles do not need to be prefixed with ().
            //Even if they are prefixed with (), they are removed when the structure is built.Don't split.
            if (SectionNumberPunctuation.DoubleParen != lSecondPunct
                && SectionNumberPunctuation.LeftParen != lSecondPunct)
            {
                return false;
            }

            // A word cardinal followed by a parenthesized Arabic or General number stays whole.
            // The parenthesized number is treated as part of the same number, as in "five (5)".
            if (SectionNumberStyle.TextCardinal == lFirstNum)
            {
                if (SectionNumberStyle.ArabicCardinal == lSecondNum
                    || SectionNumberStyle.General == lSecondNum)
                {
                    return false;
                }

            }
            // A word ordinal followed by an Arabic ordinal of the same order stays whole. When the
            // orders differ, the method returns true.
            if (SectionNumberStyle.TextOrdinal == lFirstNum
                && SectionNumberStyle.ArabicOrdinal == lSecondNum
                && this.GetPart(0).Order == this.GetPart(1).Order)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only when this number spans its whole provision exactly. The provision must have
        /// two or more runs, the number must start at the first run and end at the last, and its
        /// last part must carry parenthesis or bracket punctuation.
        /// </summary>
        public bool IsPDFStyleNumber()
        {
            //ISSUE: 859 PDF Style Number appears to be a pessimiziation, since
            //taking it out lowers bluebook scores.

            if (this.Provision == null || this.Location.Start != this.Provision.Location.Start || this.Location.End != this.Provision.Location.End)
            {
                return false;
            }

            LocationList LocList = this.Provision.RunLocations;
            if (LocList.Count < 2)
            {
                return false;
            }

            Location lFirstLoc = LocList[0];
            Location lLastLoc = LocList[LocList.UpperBound];
            Point lFirstLocStart = lFirstLoc.Start;
            if (this.Location.Start != lFirstLocStart)         //Does Num begin before first break?
            {
                return false;
            }
            Point lLastLocEnd = lLastLoc.End;
            if (this.Location.End != lLastLocEnd)               //Does Num end after the last break?
            {
                return false;
            }

            SectionNumberTextPart lLast = new SectionNumberTextPart(LastPart);
            SectionNumberPunctuation lLastPunct = lLast.Punctuation;
            switch (lLastPunct)
            {
                case SectionNumberPunctuation.LeftParen:
                case SectionNumberPunctuation.RightParen:
                case SectionNumberPunctuation.DoubleParen:
                case SectionNumberPunctuation.LeftBracket:
                case SectionNumberPunctuation.RightBracket:
                case SectionNumberPunctuation.DoubleBracket:
                    break;
                default:
                    return false;
            }
            if (1 != this.Provision.Sentences.Count)
            {
                return false;
            }
            // The single sentence is read at the provision's starting sentence offset, and that
            // sentence must contain exactly one line break.
            UIntArray SentBreaks = this.Provision.Sentences[this.Provision.Location.Start.OffsetSentence].LineBreaks;
            if (1 != SentBreaks.Count)
            {
                return false;
            }
            // The break's word offset must lie strictly inside the number. For example, a number
            // from word 0 to word 2 with the break at word 1 returns true, while a break at word 0
            // or word 2 returns false.
            int wordBreak = (int)SentBreaks[0];
            int startwordloc = this.Location.Start.OffsetWord;
            int endwordloc = this.Location.End.OffsetWord;
            if (wordBreak > startwordloc && wordBreak < endwordloc)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Defaults to the alpha-digit check and leaves the item-five check off.
        /// </summary>
        public bool CanFollow(SectionNumberText aOther, int aIgnoreFlags, bool bOrderDifferenceMustBeOne)
        {
            return CanFollow(aOther, aIgnoreFlags, bOrderDifferenceMustBeOne, true, false);
        }
        public bool CanFollow(SectionNumberText aOther, int aIgnoreFlags)
        {
            return CanFollow(aOther, aIgnoreFlags, true, true, false);
        }
        /// <summary>
        /// Bit 1 of aIgnoreFlags turns off the requirement that both numbers share the same outer
        /// punctuation. The part comparison then decides. When bCheckAlphaDigit is true, the
        /// alpha-digit rule is tried as a second way to succeed, and it does not receive
        /// checkItemFive.
        /// </summary>
        public bool CanFollow(SectionNumberText aOther,
            int aIgnoreFlags,
            bool bOrderDifferenceMustBeOne,
            bool bCheckAlphaDigit,
            bool checkItemFive)
        {
            if 
                (((aIgnoreFlags & 1) <= 0)
                && aOther.Punctuation != m_punctuation)
            {
                return false;
            }

            if (!bCheckAlphaDigit)
            {
                return m_textPart.CanFollow(aOther.FirstPart, aIgnoreFlags, bOrderDifferenceMustBeOne, checkItemFive);
            }

            return m_textPart.CanFollow(aOther.m_textPart, aIgnoreFlags, bOrderDifferenceMustBeOne, checkItemFive)
                    || m_textPart.CanFollowAlphaDigit(aOther.m_textPart, aIgnoreFlags, bOrderDifferenceMustBeOne);
        }
            
        public bool CanPrecede(SectionNumberText aOther, int aIgnoreFlags)
        {
            return CanPrecede(aOther, aIgnoreFlags, true);
        }

        /// <summary>
        /// Reverses the roles and calls the three-argument CanFollow, so the alpha-digit check is
        /// on and the item-five check is off.
        /// </summary>
        public bool CanPrecede(SectionNumberText aOther, int aIgnoreFlags, bool bOrderDifferenceMustBeOne)
        {
            return aOther.CanFollow(this, aIgnoreFlags, bOrderDifferenceMustBeOne);
        }

        /// <summary>
        /// Uses the same outer-punctuation guard as CanFollow, controlled by bit 1, and then leaves
        /// the decision to the first parts.
        /// </summary>
        public bool MustBeChildOf(SectionNumberText aOther, int aIgnoreFlags)
        {
            if ((aIgnoreFlags & 1) <= 0
                && aOther.Punctuation != this.Punctuation)
            {
                return false;
            }
            return this.FirstPart.MustBeChildOf(aOther.FirstPart, aIgnoreFlags);
        }

        public int GetNumWordCount()
        {
            return GetNumWordCount('.');
        }
        /// <summary>
        /// Counts words in the rendered text, outer punctuation and any '%' included.
        /// </summary>
        public int GetNumWordCount(char aNoPunctSepChar)
        {
            return StringUtil.GetWordCount(GetText(aNoPunctSepChar));
        }

        /// <summary>
        /// Matches a lone "(i)": one Roman part of order 1 in outer double parentheses that starts
        /// a provision at embedded level 0. Node is dereferenced once the first two checks pass, so
        /// it must be set by then.
        /// </summary>
        public bool IsIRoman()
        {
            if (this.PartCount > 1)
                return false;
            if (!this.StartsProv)
                return false;
            if (this.Node.EmbeddedLevel != 0)
                return false;
            if (SectionNumberPunctuation.DoubleParen != this.Punctuation)
                return false;
            SectionNumberStyle lStyle = this.GetPart(0).Style;
            if (SectionNumberStyle.Roman != lStyle)
                return false;
            if (1 != this.GetPart(0).Order)
                return false;

            return true;
        }

        public bool IsSamePrefix(SectionNumberText aOther, int aCount, int aIgnoreFlags)
        {
            return m_textPart.IsSamePrefix(aOther.FirstPart, aCount, aIgnoreFlags);
        }

        public bool IsSame(SectionNumberText otherText, int ignoreFlags)
        {
            return m_textPart.IsSame(otherText.FirstPart, ignoreFlags);
        }
        /// <summary>
        /// Before merging, this number's outer double punctuation is pushed down onto its single
        /// part, or simply dropped when there are several parts. A single-part source with outer
        /// double punctuation is merged as a copy with that punctuation moved onto its part. That
        /// path returns without updating the percent flag or the rational fields.
        /// </summary>
        public bool Merge(SectionNumberText sourceSectionNumberText, int ignoreFlags)
        {
            int lPartCount = this.PartCount;
            SectionNumberPunctuation lThisPunct = this.Punctuation;
            switch (lThisPunct)
            {
                case SectionNumberPunctuation.DoubleParen:
                case SectionNumberPunctuation.DoubleBracket:
                case SectionNumberPunctuation.DoubleQuote:
                case SectionNumberPunctuation.DoubleDblQuote:
                    if (1 == lPartCount)
                    {
                        this.FirstPart.Punctuation = this.Punctuation;
                    }
                    this.Punctuation = SectionNumberPunctuation.None;
                    break;
            }
            SectionNumberPunctuation lSourcePunct = sourceSectionNumberText.Punctuation;
            switch (lSourcePunct)
            {
                case SectionNumberPunctuation.DoubleParen:
                case SectionNumberPunctuation.DoubleBracket:
                case SectionNumberPunctuation.DoubleQuote:
                case SectionNumberPunctuation.DoubleDblQuote:
                    if (1 == sourceSectionNumberText.PartCount)
                    {
                        SectionNumberText lCopy = new SectionNumberText(sourceSectionNumberText);
                        lCopy.FirstPart.Punctuation = sourceSectionNumberText.Punctuation;
                        return this.FirstPart.Merge(lCopy.FirstPart, ignoreFlags);
                    }
                    break;
            }

            // Only a successful merge takes over the source's percent flag and recomputes the
            // rational value, so a failed merge leaves those fields as they were.
            if (this.FirstPart.Merge(sourceSectionNumberText.FirstPart, ignoreFlags))
            {
                this.FollowedByPercent = sourceSectionNumberText.FollowedByPercent;
                CheckForRational();

                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds the source's parts after this chain. Outer punctuation, the percent flag and the
        /// rational fields stay unchanged.
        /// </summary>
        public void Append(SectionNumberText sourceSectionNumberText)
        {
            this.FirstPart.Append(sourceSectionNumberText.FirstPart);
        }

        /// <summary>
        /// Shows the rendered text in quotes, followed by each part's own string form, separated by
        /// spaces.
        /// </summary>
        public override string ToString()
        {
            StringBuilder lRet = new StringBuilder();
            lRet.Append('"');
            lRet.Append(GetText());
            lRet.Append('"');
            for (SectionNumberTextPart lPart = m_textPart; null != lPart; lPart = lPart.Next)
            {
                lRet.Append(' ');
                lRet.Append(lPart);
            }
            return lRet.ToString();
        }

        /// <summary>
        /// True for every part matching style, checked across the whole chain.
        /// </summary>
        public bool AllPartsHaveSameStyle(SectionNumberStyle style)
        {
            for (SectionNumberTextPart lPart = m_textPart; null != lPart; lPart = lPart.Next)
            {
                if (lPart.Style != style)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The rendered text is passed through SecurityElement.Escape so that characters such as
        /// '&lt;' or '&amp;' stay valid inside the element.
        /// </summary>
        public override string ToXml()
        {
            StringBuilder lRet = new StringBuilder();
            lRet.Append("<element>");
            lRet.Append(SecurityElement.Escape(GetText()));
            lRet.Append("</element>");
            return lRet.ToString();
        }

        /// <summary>
        /// Besides the location flag, a number at sentence 0, word 0 also counts as starting a
        /// paragraph when its provision starts with an open bracket.
        /// </summary>
        public bool IsAtStartOfParagraph()
        {
            bool isStartOfPara = this.Location.IsAtStartOfParagraph;

            if (!isStartOfPara)
            {
                isStartOfPara = (this.Location.Start.OffsetSentence == 0 && this.Location.Start.OffsetWord == 0)
                    && Provision != null && Provision.StartsWithOpenBracket(false);
            }
            return isStartOfPara;
        }

        /// <summary>
        /// Clears the rational and percentage state, then tests the parts' text joined with spaces.
        /// A rational value is parsed with the invariant culture, divided by 100 when a '%'
        /// follows, and negated when the outer punctuation is double parentheses or brackets. For
        /// example, "(12.5)" followed by '%' gives 12.5, then 0.125, then -0.125.
        /// </summary>
        private void CheckForRational()
        {
            m_isRational = false;
            m_isPercentage = false;
            m_rationalValue = 0;

            string lWholeText = m_textPart.GetWholeText(' ');
            if (SectionNumber.IsRationalNumber(lWholeText))
            {
                m_isRational = true;
                m_rationalValue = Convert.ToDouble(lWholeText, System.Globalization.CultureInfo.InvariantCulture);

                if (m_isFollowedByPercent)
                {
                    m_isPercentage = true;
                    m_rationalValue /= 100.0;
                }
                switch (m_punctuation)
                {
                    case SectionNumberPunctuation.DoubleParen:
                    case SectionNumberPunctuation.DoubleBracket:
                        m_rationalValue = -m_rationalValue;
                        break;
                }
            }
        }
        #region Private
        /// <summary>
        /// Clears the parts and every parsed or contextual field. The configuration-derived fields
        /// are left as they are, so Init reloads them separately.
        /// </summary>
        private void Invalidate()
        {
            m_textPart.Invalidate();
            m_punctuation = SectionNumberPunctuation.None;
            m_startsProv = false;
            m_disambigFlags = 0;
            m_node = null;
            m_isSecRef = false;
            m_isFollowedByCap = false;
            m_isAtEndOfPara = false;
            m_isBeforeLineBreak = false;
            m_isRational = false;
            m_isPercentage = false;
            m_isAttachmentLabel = false;
            m_rationalValue = 0;
            m_isFollowedByPercent = false;
            m_isPseudoNumber = false;
            m_precedingJargon = null;
            m_fullText = string.Empty;
            this.m_precedUnitText = string.Empty;
            this.m_followUnitText = string.Empty;
            this.m_unitCategory = string.Empty;
            
        }
        /// <summary>
        /// The order matters. Clearing state first and then reading the configuration means each
        /// constructor and CopyFrom(source) sees the current configuration values.
        /// </summary>
        private void Init()
        {
            Invalidate();
            InitConfigurableVars();
        }
        private void InitConfigurableVars()
        {
            // Reads the five settings from the Configuration singleton. Each Init call reads them
            // again.
            Configuration.Configuration iConfig = VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance;
            m_partSpaces = iConfig.DocumentAnalysis_SectionReferenceSpacing;
            m_closeParenStartsEmbeddedProv = iConfig.DocumentAnalysis_closeParenStartsEmbeddedProv;
            m_recognizeBrackets = iConfig.DocumentAnalysis_secNumPunctBracket;
            m_recognizeQuote = iConfig.DocumentAnalysis_secNumPunctQuote;
            m_recognizeDblQuote = iConfig.DocumentAnalysis_secNumPunctDblQuote;
        }

        /// <summary>
        /// Applies only when there is no outer punctuation and exactly one part. Double
        /// parentheses, brackets or either quote form on that part move up to the outer level, and
        /// the part is left with None.
        /// </summary>
        private void MoveUpDoublePunct()
        {
            if (this.Punctuation == SectionNumberPunctuation.None
                && 1 == PartCount)
            {
                SectionNumberPunctuation lPunct = m_textPart.Punctuation;
                switch (lPunct)
                {
                    case SectionNumberPunctuation.DoubleParen:
                    case SectionNumberPunctuation.DoubleBracket:
                    case SectionNumberPunctuation.DoubleQuote:
                    case SectionNumberPunctuation.DoubleDblQuote:
                        m_punctuation = m_textPart.Punctuation;
                        m_textPart.Punctuation = SectionNumberPunctuation.None;
                        break;
                }
            }
        }
        #endregion
    }
    #endregion
}
