/*
 * Names the justification and indent choices; the last three names are aliases of `Center` and
 * `Left`.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Enumerations for ElementJustification
	/// </summary>
	public enum ElementJustification
	{
		Left, Center, Right, All, Self, UnknownJustify,
		LeftIndent, RightIndent,
		IsCenter = Center, CENTER = Center, LJUST = Left
	}
}
