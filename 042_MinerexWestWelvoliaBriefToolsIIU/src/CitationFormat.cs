namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
    #region ENUM Definition

    /// <summary>
    /// Simple enum data type identifiying valid citation formats
    /// Supported backend must exist for every new format added
    /// </summary>
    public enum CitationFormat
    {
        /// <summary>
        /// Includes all supported formats in the US, in a nesting manner
        /// </summary>
        Standard = 1,
        /// <summary>
        /// Outputs only California-formated citations
        /// </summary>
        California = 2

    }


    #endregion
}
