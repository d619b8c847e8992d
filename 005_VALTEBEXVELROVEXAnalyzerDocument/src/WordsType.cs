using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// WordsType
    /// holds constants to indicate the content type
    /// used in GetAllWords and GetRandomTextPhrase
    /// </summary>
    public enum WordsType { ELEMENT_TEXT, STEMMED_TEXT, UNSTEMMED_TEXT, STEMMED_ELEMENT_TEXT };

}
