/*
 * Sorts a date as past, future, periodic, ambiguous or unknown.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum DateType
	{
		PastDate,
		FutureDate,
		PeriodicDate,
		AmbiguousDate,
		Unknown
    }	
}
