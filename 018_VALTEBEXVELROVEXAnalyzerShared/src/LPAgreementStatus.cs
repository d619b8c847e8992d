/*
 * Defines agreement-lookup outcomes and a mutable holder for an outcome, a message and an
 * AnalyzerStatus code. The enum aliases map Pass to AgreementsFound and both Error and Fail to
 * ERROR, so a comparison written with either name matches. Neither constructor sets StatusCode, so
 * it keeps default(AnalyzerStatus) until assigned.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
    public enum LPAgreementStatus
    {
        AgreementsFound = 0,
        NoAgreementsFound = 1,
        ERROR = 2,
        Error = ERROR,
        Fail = ERROR,
        Pass = AgreementsFound
    }

    public interface ILPAgreementStatusDetails
    {
        string AgreementStatusMessage { get; set; }

        LPAgreementStatus AgreementStatus { get; set; }
    }

    public class LPAgreementStatusDetails : ILPAgreementStatusDetails
    {
        protected AnalyzerStatus m_status;
        public string m_message = "";
        protected LPAgreementStatus m_Agreements;

        public string AgreementStatusMessage
        {
            get
            {
                return m_message;
            }
            set { m_message = value; }
        }

        public LPAgreementStatus AgreementStatus
        {
            get
            {
                LPAgreementStatus temp = m_Agreements;
                return m_Agreements;
            }
            set { m_Agreements = value; }
        }

        public AnalyzerStatus StatusCode
        {
            get
            {
                AnalyzerStatus temp = m_status;
                return m_status;
            }
            set { m_status = value; }
        }

        public LPAgreementStatusDetails()
        {
            m_message = "";
            // A holder that is never given a status reports AgreementsFound, the passing outcome.
            m_Agreements = LPAgreementStatus.AgreementsFound;
        }

        /// <summary>
        /// StatusCode stays at its default here as well.
        /// </summary>
        public LPAgreementStatusDetails(string message, LPAgreementStatus agreementStatus)
        {
            m_message = message;
            m_Agreements = agreementStatus;
        }

    }
}
