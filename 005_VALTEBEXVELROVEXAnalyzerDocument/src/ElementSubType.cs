/*
 * Names the element subtypes; `NotSet` is an alias with the same value as `UnknownElement`.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum ElementSubType
	{
		EmbeddedSubTitle,
		HeaderSubTitle,
		UnknownElement,
		EndsProv, WithinProv,
		NotSet = UnknownElement
	}
}
