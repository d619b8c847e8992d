using System;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
	/// <summary>
	/// Summary description for WordStateMachine.
	/// </summary>
	public class WordStateMachine : CharacterStateMachine
	{
        #region methods
        /// <summary>
        /// Classifies the current character; the sentence-separator check runs last and overrides
        /// every earlier class.
        /// </summary>
        protected override void MakeCharType()
        {
            char ch = this.m_text[this.m_currentCharPosition];
            if(Char.IsLetterOrDigit(ch))
                this.m_charType = CharacterTypes.CT_UNIT_CONTINUER;
            else if( '<' == ch)
                this.m_charType = CharacterTypes.CT_OPEN_BRACKET;
            else if(IsPunctuation(ch) || 6 == ch || 182 == ch)
                this.m_charType = CharacterTypes.CT_PUNCTUATION;
            else
                this.m_charType = CharacterTypes.CT_UNIT_ENDER;


            //update new character state machine
            if (IsSentenceSeparatorForCE)
            {
                this.m_charType = CharacterTypes.CT_UNIT_ENDER;
            }
        }

        protected override void Process()
        {
            // after processing punctuation we mean save it as a word 
            // regardless what symbol comes after it
            if (this.m_state == CharacterStates.CSM_PUNCTUATION)
            {
                this.EndUnit();
                if(CharacterTypes.CT_UNIT_CONTINUER == this.m_charType)
                    this.NewUnit();
                else if(CharacterTypes.CT_PUNCTUATION == this.m_charType)
                {
                    this.NewUnit();
                    // Consecutive punctuation characters each form a separate one-character unit.
                    this.m_state = CharacterStates.CSM_PUNCTUATION;
                }
                
                // Returning here skips the base processing for the character right after
                // punctuation.
                return;
            }

            // if process is not in the punctuation state after this base call it changes its state
            // acconding to characters it meet on its way but word state machine requests special processing 
            // for pinctuation characters so we save them as a word then check if next symbol is punctuation again
            // and so on. after punctuation is processed we make another base call and process the state machine in the 
            // proper state
            // if we met punctuation we switch the state machine to punctuation state and save it as a word
            base.Process();

            if( CharacterTypes.CT_PUNCTUATION == this.m_charType )
            {
                // A word in progress is closed before the punctuation starts its own unit.
                if(CharacterStates.CSM_IN_UNIT == this.m_state || CharacterStateMachine.IsSentenceSeparatorForCE)
                    this.EndUnit();
                this.NewUnit();
                this.m_state = CharacterStates.CSM_PUNCTUATION;
            }
            else if( CharacterTypes.CT_OPEN_BRACKET == this.m_charType )
                // word markup is done so we'll prepare the state machine
                if (CharacterStates.CSM_IN_UNIT == this.m_state)
                {
                    this.EndUnit();
                    this.m_state = CharacterStates.CSM_OPEN_BRACKET;
                }
                else if(CharacterStates.CSM_OPEN_BRACKET == this.m_state)
                {
                    // A second bracket in a row yields an empty unit.
                    if (CharacterTypes.CT_OPEN_BRACKET == this.m_charType)
                    {
                        this.NewUnit();
                        this.EndUnit();
                    }
                    else if (CharacterTypes.CT_PUNCTUATION == this.m_charType)
                        this.NewUnit();
                }
		}
		#endregion methods
	}
}
