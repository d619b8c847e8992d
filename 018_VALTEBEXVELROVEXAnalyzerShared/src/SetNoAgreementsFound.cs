/*
 * Exception for the no-agreements case. The two-argument form records the document path and passes
 * AnalyzerStatus.NoAgreementsFound. The one-argument form passes
 * LPAgreementStatus.NoAgreementsFound to the base instead.
 */
using System;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
    [Serializable()]
    public class SetNoAgreementsFound : AnalyzerException
    {
        private string fileName = string.Empty;
        public SetNoAgreementsFound(string documentFile, string message)
            : base(message, AnalyzerStatus.NoAgreementsFound)
        {
            this.fileName = documentFile;

        }

        public SetNoAgreementsFound(string message) : base(message, LPAgreementStatus.NoAgreementsFound)
        {
        }

    }
}
