namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Enum for the 'Caps' attribute on the element
	/// </summary>
	public enum ElementCapsType
	{
		AllCaps,
		NoCaps,
		InitialCaps,
		SomeCaps,
		YearCaps,
		StopCaps,
		InitStopCaps,
		UnknownCaps,
		FirstCapEntireUpper, SINGLE_CAP,
		None = AllCaps, LowerCaps = NoCaps, Undetermined = UnknownCaps, Upper = AllCaps,
		FirstCap = InitialCaps
    }
}
