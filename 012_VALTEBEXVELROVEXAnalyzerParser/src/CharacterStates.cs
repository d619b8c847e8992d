namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
	/// <summary>
	/// States of a character state machine.
	/// </summary>
	public enum CharacterStates
	{
		CSM_IN_UNIT,
		CSM_END_UNIT,
		CSM_NOT_IN_UNIT,
		CSM_PRE_UNIT_END,
		CSM_OPEN_BRACKET,
		CSM_PARAMETER,
		CSM_PUNCTUATION,
		CSM_IN_WORD = CSM_IN_UNIT
	};

	/// <summary>
	/// Types of the characters met by a character state machine.
	/// </summary>
	public enum CharacterTypes
	{
		CT_INIT,
		CT_UNIT_CONTINUER,
		CT_UNIT_ENDER,
		CT_PUNCTUATION,
		CT_WHITE_SPACE,
		CT_PRE_UNIT_ENDER,
		CT_UNIT_ALMOST_ENDER,
		CT_OPEN_BRACKET,
		CT_CLOSE_BRACKET,
		CT_EQUALS,
		CT_SLASH
	};
}
