namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Used to select the boolean flagging options used by Analyzer.
	/// </summary>
	public enum FlagOptionType
	{
		NONE,
		DEFINITION,
		NUMERATION,
		SECREF,
		DANGLING,
		NONCONFORMING,
		ALL_OTHERS,
		FLAG_OFF = NONE,
		Error = ALL_OTHERS
	}
}
