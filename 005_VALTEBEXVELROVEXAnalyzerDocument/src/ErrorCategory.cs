/*
 * Groups errors into six categories plus `Unknown`. The trailing names are aliases that share
 * their targets' values.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum ErrorCategory
	{
		Punctuation,
		DefinedTerm,
		UnresolvedReference,
		Numeration,
		Dates,
		Signature,
		Unknown,
		DateConformance = Dates, NumPosition = Numeration, NumPunct = Punctuation, NumberingError = Numeration, SignatureFlag = Signature, TermError = DefinedTerm
    }
}
