namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Defines the various possibilities for biud elements.
	/// </summary>
	public enum ElementBiudRange
	{
		BIUD_None,
		BIUD_Some,
		BIUD_All,
		BIUD_UnderSpace,
		BIUD_UnderTab,
		BIUD_UnderTextOnly,
		BIUD_Unknown,
		Inherit,
		All = BIUD_All, None = BIUD_None, Invalid = BIUD_Unknown, Head = BIUD_Some
	}
}
