/*
 * String constants naming rule categories. Because they are const, they can be passed as
 * RuleAttribute's category argument.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Rules
{
    public static class RuleCategories
    {
        public const string PreProcessing = "PreProcessing";
        public const string Numeration = "Numeration";
        public const string CapitalizedTerms= "CapitalizedTerms";
        public const string BIUDTerms = "BIUDTerms";
        public const string TitleRecognition = "TitleRecognition";
        public const string GoverningLaw = "GoverningLaw";
    }
}
