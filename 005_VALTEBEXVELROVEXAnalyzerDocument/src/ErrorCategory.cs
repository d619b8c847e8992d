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
		Unknown
    }
}
