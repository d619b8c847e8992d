/*
 * Names the header styles; `UNKNOWN` is 0 and therefore the default.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum EdgarHeader
	{
		UNKNOWN, 	SECTION_LABELLED, JARGON_LABELLED, NUM_SEC, UNNUM_SEC
    }
}
