namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// Base of the tag, word and sentence machines: reads a text one character at a time and
    /// marks where units (tags, words, sentences) start and end.
    /// </summary>
    public abstract class CharacterStateMachine
    {
        protected string m_text = string.Empty;
        protected int m_currentCharPosition;
        protected CharacterStates m_state = CharacterStates.CSM_NOT_IN_UNIT;
        protected CharacterTypes m_charType = CharacterTypes.CT_INIT;
        protected int m_startChar = -1;
        protected int m_endChar = -1;
        protected int m_prevStartChar = -1;
        protected bool m_unitEnded;

        /// <summary>Set while a ContractExpress brace tag stands for a sentence end.</summary>
        public static bool IsSentenceSeparatorForCE { get; set; }

        public string Text { get { return m_text; } }
        public char CurrentChar { get { return m_text[m_currentCharPosition]; } }
        public CharacterStates State { get { return m_state; } set { m_state = value; } }
        public CharacterTypes CharType { get { return m_charType; } set { m_charType = value; } }
        public int StartChar { get { return m_startChar; } }
        public int EndChar { get { return m_endChar; } }
        public int PrevStartChar { get { return m_prevStartChar; } }

        /// <summary>
        /// The unit just ended. When it ended on a character that also opened the next unit
        /// (punctuation or a letter after punctuation), it began at the previous start.
        /// </summary>
        public TextPiece TextPiece
        {
            get
            {
                int start = (m_charType == CharacterTypes.CT_PUNCTUATION || m_charType == CharacterTypes.CT_UNIT_CONTINUER) ? m_prevStartChar : m_startChar;
                return new TextPiece(start, m_endChar);
            }
        }

        public virtual void Initialize(string text)
        {
            m_text = text;
            m_currentCharPosition = 0;
            m_state = CharacterStates.CSM_NOT_IN_UNIT;
            m_charType = CharacterTypes.CT_INIT;
            m_startChar = m_endChar = m_prevStartChar = -1;
            m_unitEnded = false;
        }

        /// <summary>Feeds the character at nPosition; true when it ended a unit.</summary>
        public bool Input(ref int nPosition)
        {
            m_currentCharPosition = nPosition;
            m_unitEnded = false;
            MakeCharType();
            Process();
            nPosition = m_currentCharPosition;
            return m_unitEnded;
        }

        protected abstract void MakeCharType();

        /// <summary>
        /// A unit continuer opens a unit outside one (a pending end included); a unit ender
        /// closes the open unit; a pre-ender inside a unit makes the end pending.
        /// </summary>
        protected virtual void Process()
        {
            switch (m_charType)
            {
                case CharacterTypes.CT_UNIT_CONTINUER:
                    if (m_state != CharacterStates.CSM_IN_UNIT)
                        NewUnit();
                    break;
                case CharacterTypes.CT_UNIT_ENDER:
                    if (m_state == CharacterStates.CSM_IN_UNIT)
                        EndUnit();
                    else
                        m_state = CharacterStates.CSM_NOT_IN_UNIT;
                    break;
                case CharacterTypes.CT_PRE_UNIT_ENDER:
                    if (m_state == CharacterStates.CSM_IN_UNIT)
                        m_state = CharacterStates.CSM_PRE_UNIT_END;
                    break;
            }
        }

        protected void NewUnit()
        {
            m_prevStartChar = m_startChar;
            m_startChar = m_currentCharPosition;
            m_state = CharacterStates.CSM_IN_UNIT;
        }

        protected void EndUnit()
        {
            m_endChar = m_currentCharPosition - 1;
            m_state = CharacterStates.CSM_END_UNIT;
            m_unitEnded = true;
        }

        protected static bool IsPunctuation(char ch)
        {
            return char.IsPunctuation(ch) || char.IsSymbol(ch);
        }
    }
}
