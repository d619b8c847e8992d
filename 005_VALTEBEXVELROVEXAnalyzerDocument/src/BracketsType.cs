/*
 * Names the bracket kinds; `Unknown` comes last, not first.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum BracketsType
	{
		PARENTHESES,
		SQUAREBRACKETS,
		ANGLEBRACKETS,
		Unknown
	}
}
