/*
 * Names the two caps styles: `Regular` and `Legend`.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum CapsType
	{
		Regular,
		Legend
	}
}
