namespace VALTEBEX.VELROVEX.Analyzer.Utility.MergeXml
{
    /// <summary>
    /// An interface for Merging Normal Uses Cases and Uses Cases where the referred
    /// to document is not available.
    /// </summary>
    public interface IMerge
    {
        /// <summary>
        /// Method to merge documents and cross-reference documents
        /// Caller Responsibility: mainXmlFile must be the Merge File
        /// </summary>
        /// <param name="mainXmlFile">Path to Merge File</param>
        /// <param name="crossReferenceXmlFile">Path to cross-reference file</param>
        /// <param name="crossReferenceDocumentPath">Path of the cross referrence document</param>
        /// <param name="crossReferenceIndex">The cross reference node index</param>
        /// <returns>True if Merge is successful, false otherwise</returns>
        bool Merge(string mainXmlFile, string crossReferenceXmlFile, string crossReferenceDocumentPath, int crossReferenceIndex);
    }
}
