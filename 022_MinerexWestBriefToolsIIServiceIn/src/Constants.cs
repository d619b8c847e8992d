/*
 * Declares the contract for fetching citation details from a service, plus the enums and input
 * interface the integration code shares.
 */
namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    public interface IServiceHelper
    {
        /// <summary>
        /// KMServiceHelper implements both methods by submitting the inputs and then polling for
        /// results, while the progress meter reports how many have been found.
        /// </summary>
        System.Collections.Generic.List<BTServiceIOObjects.BTCitationInfo> RetrieveCitationInfo(System.Collections.Generic.List<BTServiceIOObjects.BTCitationInput> citations, bool bGetFlags, Minerex.West.Welvolia.Integration.ProgressMeter progress);
        System.Collections.Generic.List<BTServiceIOObjects.BTCitationInfo> RetrieveParagraphInfo(System.Collections.Generic.List<BTServiceIOObjects.BTParagraphInput> paragraphs, bool bGetFlags, Minerex.West.Welvolia.Integration.ProgressMeter progress);
    }

    public enum AuthenticationType
    {
        Westlaw,
        OnePass,
        Ultra
    }

    public enum WLEnv
    {
        DEV,
        TEST,
        QA,
        PROD
    }
}

namespace Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects
{
    public interface BTServiceInputBase
    {
        System.Collections.Hashtable GetHashtable();
    }
}
