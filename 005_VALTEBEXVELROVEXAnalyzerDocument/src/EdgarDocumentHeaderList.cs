namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    using VALTEBEX.VELROVEX.Analyzer.Common;

    /// <summary>
    /// List of EDGAR Document headers
    /// </summary>
    public class EdgarDocumentHeaderList : LazyLoadList<EdgarDocumentHeader>
    {
    }
}
