namespace VALTEBEX.VELROVEX.Analyzer.Parser.Test
{
	/// <summary>
	/// Summary description for SgmlReaderExample.
	/// </summary>
	class SgmlReaderExample
	{
		public SgmlReaderExample()
		{
		}
	}
}
