using System;
using System.Net.Sockets;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.Communication;
using System.Net;

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    /// <summary>
    /// Builds KM service URLs from the configured server URL and sends them through the base
    /// MakeServiceCall.
    /// </summary>
    public class KMServiceRequest : ServiceRequest
    {
        ///<summary>
        ///The 1st param is the km server url, the 2nd param is the clientId.
        /// </summary>
        private const string IWA_AUTH_REQ = "{0}/km/api/v1/users/user?clientid={1}&clientapp=1";


        ///<summary>
        ///The 1st param is the km server url, followed by the user name, password and clientId.
        ///</summary>
        private const string USER_PASS_AUTH_REQ = "{0}/km/api/v1/users/user?user={1}&pwd={2}&clientid={3}&clientapp=1";

        ///The 2nd param is the session token.
        private const string INSERT_FLAGS_LINKS_REQ = "{0}/km/api/v1/keycite/flags/insert?token={1}";

        /// <summary>
        /// The 2nd param is the uniqueId, the 3rd param is the auth token.
        /// </summary>
        private const string GET_RESULTS_REQ = "{0}/km/api/v1/keycite/flags/{1}/results?token={2}";

        private const int MAX_IWA_RETRIES = 5;

        /// <summary>
        /// Requests an authentication token using IWA, with the given NTLM credentials.
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="ntlmUsername"></param>
        /// <param name="ntlmPassword"></param>
        /// <param name="ntlmDomain"></param>
        /// <returns></returns>
        public string DoIWASignon(string clientId, string ntlmUsername, string ntlmPassword, string ntlmDomain)
        {
            // save off creds for authentication
            NTLMUsername = ntlmUsername;
            // The NTLM credentials are stored before the call is made.
            NTLMPassword = ntlmPassword;
            NTLMDomain = ntlmDomain;

            Config config = new Config();

            // init string
            string result = MakeServiceCall(string.Format(IWA_AUTH_REQ, config.KMServerURL, clientId), null, null);
            
            return result;
        }

        /// <summary>
        /// Requests an authentication token using IWA.
        /// </summary>
        /// <param name="clientId"></param>
        /// <returns></returns>
        public string DoIWASignon(string clientId)
        {
            // Same request as the four-argument overload, without setting NTLM credentials.
            Config config = new Config();

            // init string
            string result = MakeServiceCall(string.Format(IWA_AUTH_REQ, config.KMServerURL, clientId), null, null);

            return result;
        }

        /// <summary>
        /// Values go into the query string as given, so the caller escapes the password beforehand.
        /// </summary>
        public string DoSignon(string userName, string password, string clientId)
        {
            Config config = new Config();
            return MakeServiceCall(string.Format(USER_PASS_AUTH_REQ, config.KMServerURL, userName, password, clientId), null, null);
        }

        /// <summary>
        /// bGetFlags and uniqueId do not enter the URL. The token goes in the query string and the
        /// body is posted as UTF-8 plain text.
        /// </summary>
        protected override string ProcessCitationsCall(string postData, string authenticationToken, bool bGetFlags, Guid uniqueId)
        {
            Config config = new Config();
            string result = MakeServiceCall(string.Format(INSERT_FLAGS_LINKS_REQ, config.KMServerURL, authenticationToken), postData, "text/plain; charset=utf-8");
            return result;
        }

        /// <summary>
        /// firstItem and numItemsToRetrieve are not used, so each call requests the transaction's
        /// results by id and token only.
        /// </summary>
        protected override string GetResultsCall(string authenticationToken, Guid uniqueId, int firstItem, int numItemsToRetrieve)
        {
            Config config = new Config();

            string result = MakeServiceCall(string.Format(GET_RESULTS_REQ, config.KMServerURL, uniqueId, authenticationToken), null, null);
            return result;
        }

        protected override Version HttpProtocolVersion
        {
            get
            {
                // KM server does not support the 100-continue header that is sent from .NET 3.5 or greater.
                // Revert back to HttpVersion 1.0 for this web service.
                return HttpVersion.Version10;
            }
        }  
    }
}
