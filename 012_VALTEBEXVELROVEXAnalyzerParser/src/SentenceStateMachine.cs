using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using System;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// Finds sentence ends. A character from ".!?" arms a pending end, and whitespace or a
    /// non-formatting tag then completes it.
    /// </summary>
    public class SentenceStateMachine : CharacterStateMachine
    {
        private const string _sPreSentenceEnder = ".!?";
        /// <summary>
        /// Closers such as ')' or '"' may follow the terminator, as in "end.)", without cancelling
        /// the pending end.
        /// </summary>
        private const string _sPostSentenceEnder = ")]}-\"";


        #region Overriden methods of the CharacterStateMachine
        protected override void MakeCharType()
        {
            if (IsPreSentenceEnder())
            {
                m_charType = CharacterTypes.CT_PRE_UNIT_ENDER;
            }
            else if (IsPostSentenceEnder())
            {
                m_charType = CharacterTypes.CT_UNIT_ALMOST_ENDER;
            }
            else if (CurrentChar == '<')
            {
                m_charType = CharacterTypes.CT_OPEN_BRACKET;
            }
            else if (char.IsWhiteSpace(CurrentChar))
            {
                m_charType = CharacterTypes.CT_WHITE_SPACE;
            }
            else
            {
                m_charType = CharacterTypes.CT_UNIT_CONTINUER;
            }

            // The separator flag overrides the classification above and forces an immediate unit
            // end.
            if(IsSentenceSeparatorForCE)
            {
                m_charType = CharacterTypes.CT_UNIT_ENDER;
                m_state = CharacterStates.CSM_IN_UNIT;
            }
        }

        protected override void Process()
        {
            base.Process();

            // After ".!?", whitespace or a tag that is not formatting ends the sentence.
            // Formatting tags such as <b> leave the end pending.
            if(m_state == CharacterStates.CSM_PRE_UNIT_END)
            {
                if (m_charType == CharacterTypes.CT_WHITE_SPACE || IsSentenceEnder() == true)
                {
                    EndUnit();
                    return;
                }
            }
            // A closing bracket or quote after a terminator keeps the pending state, so the
            // whitespace after it can still end the sentence.
            if ((m_state != CharacterStates.CSM_PRE_UNIT_END) || (m_charType != CharacterTypes.CT_UNIT_ALMOST_ENDER))
            {
                if((m_state == CharacterStates.CSM_NOT_IN_UNIT) && (m_charType == CharacterTypes.CT_PRE_UNIT_ENDER))
                {
                    m_state = CharacterStates.CSM_PRE_UNIT_END;
                    return;
                }
                else
                {
                    if((m_state == CharacterStates.CSM_END_UNIT) && (m_charType == CharacterTypes.CT_WHITE_SPACE))
                    {
                        m_state = CharacterStates.CSM_NOT_IN_UNIT;
                        return;
                    }
                }
            }
        }
        #endregion Overriden methods of the CharacterStateMachine

        #region Methods
        protected bool IsPreSentenceEnder()
        {
            return (_sPreSentenceEnder.IndexOf(CurrentChar) > -1);
        }

        protected bool IsPostSentenceEnder()
        {
            return (_sPostSentenceEnder.IndexOf(CurrentChar) > -1);
        }

        /// <summary>
        /// Only a '&lt;' can be a tag-based sentence end. Inline formatting, anchor, nocount and
        /// character tags are treated as part of the text.
        /// </summary>
        protected bool IsSentenceEnder()
        {
            if (CharacterTypes.CT_OPEN_BRACKET != m_charType)
            {
                return false;
            }

            // Looks at the rest of the text from the current position, so a tag cut off at the end
            // of the text still counts as a sentence end.
            var lookAhead = m_text.Substring(m_currentCharPosition);

            if (lookAhead.StartsWith("<a>", StringComparison.Ordinal) || lookAhead.StartsWith("</a>", StringComparison.Ordinal) || lookAhead.StartsWith("<a>", StringComparison.Ordinal) ||
                lookAhead.StartsWith("<nocount", StringComparison.Ordinal) || lookAhead.StartsWith("</nocount>", StringComparison.Ordinal) ||
                lookAhead.StartsWith("<b>", StringComparison.Ordinal) || lookAhead.StartsWith("</b>", StringComparison.Ordinal) ||
                lookAhead.StartsWith("<i>", StringComparison.Ordinal) || lookAhead.StartsWith("</i>", StringComparison.Ordinal) ||
                lookAhead.StartsWith("<u>", StringComparison.Ordinal) || lookAhead.StartsWith("</u>", StringComparison.Ordinal) ||
                lookAhead.StartsWith("<d>", StringComparison.Ordinal) || lookAhead.StartsWith("</d>", StringComparison.Ordinal) ||
                lookAhead.StartsWith("<chr", StringComparison.Ordinal)
                )
            {
                return false;
            }
            return true;
        }
        #endregion Methods
    }

}
