/*
 * Names the built-term categories; `CATEGORY_A` is an alias for `A`.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum BuiltTermCategory
	{
		UNKNOWN, A, B, C, D, E, F,
		ALL,
		CATEGORY_A = A
    }
}
