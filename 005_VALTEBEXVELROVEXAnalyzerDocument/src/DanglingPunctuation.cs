/*
 * Names the three kinds of dangling punctuation: quotes, parentheses and brackets.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum DanglingPunctuation
	{
		QUOTES, PAREN, BRACKET
	}
}
