using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    // An enumeration to keep track of the special terms used in Phrase output
    public enum PhraseSpecialTerms { DEFAULT, STOPWORD, PUNCTUATION, DTCODE, INCOMPLETION, PROVREF,
                                     /// <summary>
                                     /// DEFAULT is first and therefore is the value of an unset
                                     /// field.
                                     /// </summary>
                                     ATTACHREF, CROSSREF, LAWNAME, PLACEHOLDER, NUM, CEVARIABLE }
}
