namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Enumerations for ElementSpacing.
	/// </summary>
	public enum ElementSpacing
	{
		Half, Single, OneFive, Double, TwoFive, Triple, UnknownSpacing
	}
}
