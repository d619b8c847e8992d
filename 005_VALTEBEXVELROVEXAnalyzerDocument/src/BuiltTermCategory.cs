namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum BuiltTermCategory
	{
		UNKNOWN, A, B, C, D, E, F,
		CATEGORY_A = A
    }
}
