namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Implementes the individual types of biuds.
	/// </summary>
	public enum ElementBiudType
	{
		Bold = 0,
		Italic,		
		Underline,
		DoubleUnderline
    }
}
