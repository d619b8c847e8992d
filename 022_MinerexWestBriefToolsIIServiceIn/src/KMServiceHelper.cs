using System;
using System.Collections.Generic;
using Minerex.West.Welvolia.Integration;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.Communication;
using Minerex.West.Welvolia.Configuration;
using ProgressUtilities = Minerex.West.Welvolia.BriefToolsII.Utilities.Common.ProgressUtilities;
using System.Threading;
using System.Collections;
using Minerex.West.BriefToolsII.ServiceIntegration.ServiceExceptions;

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    public class KMServiceHelper : IServiceHelper
    {
        #region Enums
        /// <summary>
        /// Values are distinct bits so one request can combine them, e.g. Username | Password =
        /// 0x6.
        /// </summary>
        [FlagsAttribute]
        public enum AUTH_REQ_INFO
        {
            ClientId = 0x1,
            Username = 0x2,
            Password = 0x4,
        }
        #endregion

        #region Delegates

        /// <summary>
        /// The callback fills only what reqInfo asks for. DoSignon first asks for ClientId alone,
        /// then for Username | Password.
        /// </summary>
        public delegate void RetrieveAuthenticationCredentialsCallback(AUTH_REQ_INFO reqInfo, out string userName, out string password, out string clientId);

        #endregion

        #region Constants

        /// <summary>
        /// Status codes read from RequestStatus.StatusCode in the authentication reply.
        /// </summary>
        private const int SUCCESS = 0;
        private const int INVALID_CREDENTIALS = 5;
        private const int KM_AUTH_NEEDED = 9;

        /// <summary>
        /// Allows us to build in some resistance to potential responses where no progress is made.
        /// If this number is reached in the number of attempts made, a time out occurs.
        /// </summary>
        private const int MAX_NO_PROGRESS_RETRIES = 20;
        /// <summary>
        /// The frequency at which to retry requests
        /// </summary>
        private const int SLEEP_DURATION = 5000;
        #endregion

        #region Member Variables

        private BriefToolsLog _btLog;
        /// <summary>
        /// Static, so every helper shares the request object created by the first constructor.
        /// </summary>
        private static KMServiceRequest _req;

        #endregion

        #region Constructors

        public KMServiceHelper()
        {
            _btLog = new BriefToolsLog();
            if (_req == null)
            {
                _req = new KMServiceRequest();
            }
        }

        #endregion

        #region Independent Public Interface

        /// <summary>
        /// Does the authentication response analysis, and either returns the token or throws 
        /// an appropriate exception.
        /// </summary>
        /// <param name="jsonResponse">The json response.</param>
        /// <returns></returns>
        private string HandleAuthResponse(string jsonResponse)
        {
            // remove all json formatting
            Hashtable jsonResult = (Hashtable)JSON.JsonDecode(jsonResponse);

            // what's the status
            int statusCode = Convert.ToInt32(((Hashtable)jsonResult["RequestStatus"])["StatusCode"]);

            // Only 0 returns a token. 9 makes DoSignon fall back to username and password, and 5
            // and every other code end the sign-on with an exception.
            switch (statusCode)
            { 
                case INVALID_CREDENTIALS:
                    throw new KmInvalidCredentialsException();
                case SUCCESS:
                    // return the token
                    return (string)jsonResult["Token"];
                    
                case KM_AUTH_NEEDED:
                    // throw the appropriate auth exception
                    // this should hopefully trigger a retry with user name and password
                    throw new KmIWAAuthRequiredException();
                default:
                    throw new KmAuthenticationException();
            }        
        }

        /// <summary>
        /// This is the main entry point into the authentication system.  It will handle the various 
        /// types of requests and throw any exceptions that occur.
        /// </summary>
        /// <param name="authCredsCallback">A callback to retrieve any credentials that may be needed.</param>
        /// <returns></returns>
        public string DoSignon(RetrieveAuthenticationCredentialsCallback authCredsCallback)
        {
            // initialize out params
            string userName = null;
            string password = null;
            string encryptedAuth = null;
            string retryClientId;

            // On the IWA attempt, every exception except KmIWAAuthRequiredException and
            // UserCancelledException is logged and rethrown as ServerCommunicationException,
            // including status 5.
            try
            {
                // submit an IWA authentication request
                // ask for the clientId
                authCredsCallback(AUTH_REQ_INFO.ClientId, out userName, out password, out encryptedAuth);

                // pass along credentials and return the response
                return HandleAuthResponse(_req.DoIWASignon(encryptedAuth));
            }
            catch (KmIWAAuthRequiredException)
            {
                // if the breif tools version doesn't support IWA, the request to the authentication web service will come back with a 
                // auth required error. This will trigger the use of
                // a username and password based authentication request

                try
                {
                    // open the config file to pull the relevant values and retry using a username/password
                    Config cfg = new Config();

                    // prompt the user for a credentials
                    authCredsCallback(AUTH_REQ_INFO.Username | AUTH_REQ_INFO.Password, 
                        out userName, out password, out retryClientId);

                    TlrCdo cdo = new TlrCdo();
                    // The password is encrypted with the configured key code and then URL-escaped,
                    // because it travels in the query string.
                    password = cdo.Encrypt(null, cfg.KMKeyCode, password);                

                    // create return from this service call
                    string retString = HandleAuthResponse(_req.DoSignon(userName, Uri.EscapeDataString(password), encryptedAuth));
                    // Set only after a status 0 reply. Any failure in the fallback records false
                    // and rethrows.
                    cfg.KMLastLoginSuccessful = true;
                    return retString;
                }
                catch (Exception ex)
                {
                    // A new Config is needed here because cfg is scoped to the try block.
                    Config failedCfg = new Config();
                    failedCfg.KMLastLoginSuccessful = false;
                    throw ex;
                }
            }
            catch (ProgressUtilities.UserCancelledException pue)
            {
                // This catches cancellation from the first callback only. A cancellation during
                // the fallback prompt leaves through the inner catch, which also records a failed
                // login.
                throw pue;
            }
            catch (Exception ex)
            {
                _btLog.LogError("Possible error parsing Json.", ex);
                throw new ServerCommunicationException();
            }
        }

        /// <summary>
        /// Retrieves the citation info for the given citations.
        /// </summary>
        /// <param name="citations"></param>
        /// <param name="bGetFlags"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public List<BTServiceIOObjects.BTCitationInfo> RetrieveCitationInfo(List<BTServiceIOObjects.BTCitationInput> citations, bool bGetFlags, ProgressMeter progress)
        {
            string initialResult;
            try
            {
                // Any failure or null reply becomes one generic exception, and the original is not
                // kept.
                initialResult = _req.ProcessCitations(Session.GetSession(), citations, true, Guid.Empty);

                if (initialResult == null)
                {
                    throw new Exception();
                }
            }
            catch
            {
                throw new Exception("There was a km server error when processing the document citations");
            }

            // The reply must be a JSON object holding RequestStatus and TransactionId.
            Hashtable jsonResult = (Hashtable)JSON.JsonDecode(initialResult);

            CheckStatus(jsonResult);

            // get the transaction info from the result
            string transId = (string)jsonResult["TransactionId"];


            // start up the progress meter
            ProgressUtilities.ProgressUtility progUtility = new ProgressUtilities.ProgressUtility(progress, "Found 0 cites out of " + citations.Count);

            // UpdateProgress steps the meter to the last result's ParagraphId against this
            // maximum.
            progUtility.MaxSize = citations.Count;

            // make sure to halt the progress meter
            try
            {
                // End runs in finally, so the meter closes on completion, timeout, cancellation or
                // server error.
                return SortCitationResults((List<BTServiceIOObjects.BTCitationInfo>)progUtility.ThreadSafeInvoke(
                    new ProgressUtilities.ProgressUtility.Invoker(() => PingForResults(transId, progUtility, "Found {0} cites out of {1}"))));
            }
            finally
            {
                progUtility.End();
            }
        }

        public List<BTServiceIOObjects.BTCitationInfo> RetrieveParagraphInfo(List<BTServiceIOObjects.BTParagraphInput> paragraphs, bool bGetFlags, ProgressMeter progress)
        {
            string initialResult;
            try
            {
                // Unlike RetrieveCitationInfo, the caller's bGetFlags is passed through here.
                initialResult = _req.ProcessParagraphs(Session.GetSession(), paragraphs, bGetFlags, Guid.Empty);

                if (initialResult == null)
                {
                    throw new Exception();
                }
            }
            catch
            {
                throw new Exception("There was a km server error when processing the document citations");
            }

            Hashtable jsonResult = (Hashtable)JSON.JsonDecode(initialResult);

            CheckStatus(jsonResult);

            // get the transaction info from the result
            string transId = (string)jsonResult["TransactionId"];

            // start up the progress meter
            ProgressUtilities.ProgressUtility progUtility = new ProgressUtilities.ProgressUtility(progress, "Looking for citations...\nFound citations in 0 paragraphs out of " + paragraphs.Count + " so far.");

            progUtility.MaxSize = paragraphs.Count;

            // make sure to halt the progress meter
            try
            {
                return SortCitationResults((List<BTServiceIOObjects.BTCitationInfo>)progUtility.ThreadSafeInvoke(
                    new ProgressUtilities.ProgressUtility.Invoker(() => PingForResults(transId, progUtility, "Looking for citations...\nFound cites in {0} paragraphs out of {1} so far."))));
            }
            finally
            {
                progUtility.End();
            }
        }

        /// <summary>
        /// 0 is success, 1 raises InvalidTokenException and any other code raises a generic
        /// exception.
        /// </summary>
        private void CheckStatus(Hashtable result)
        {
            int statusCode = Convert.ToInt32(((Hashtable)result["RequestStatus"])["StatusCode"]);

            // invalid token
            if (statusCode == 1)
            {
                throw new InvalidTokenException();
            }
            else if (statusCode != 0)
            {
                throw new Exception("There was a km server error when processing the request.");
            }
        }

        private List<BTServiceIOObjects.BTCitationInfo> PingForResults(string transId, ProgressUtilities.ProgressUtility progUtility, string progTextFormatString)
        {
            List<BTServiceIOObjects.BTCitationInfo> btCiteInfos = new List<BTServiceIOObjects.BTCitationInfo>();
            int numRetries = 0;
            try
            {
                // A poll that adds no results raises numRetries, and the following wait is 5000 *
                // (1 + numRetries) ms. Twenty such polls in a row wait 10 s up to 105 s, 1150 s in
                // total, before the loop gives up.
                while (numRetries < MAX_NO_PROGRESS_RETRIES)
                {
                    // transId must parse as a Guid. The -1 arguments do not reach the URL that
                    // GetResultsCall builds.
                    Hashtable summaryResult = _req.GetResults(Session.GetSession(), new Guid(transId), -1, -1);

                    CheckStatus(summaryResult);

                    // The count is taken before appending, so only a poll that adds results counts
                    // as progress.
                    int numResults = btCiteInfos.Count;

                    ArrayList results = (ArrayList)summaryResult["CitationResult"];
                    foreach (Hashtable baseResult in results)
                    {
                        btCiteInfos.Add(new KMServiceIOObjects.KMCitationInfo(baseResult));
                    }

                    // take a step based upon our paragraph ids (very biased towards our paragraph result info)
                    UpdateProgress(progUtility, btCiteInfos, progTextFormatString);

                    // Any new result resets the counter, so only consecutive empty polls count
                    // toward the limit.
                    if (numResults == btCiteInfos.Count)
                    {
                        ++numRetries;
                    }
                    else
                    {
                        numRetries = 0;
                    }

                    // Complete is checked after appending, so results arriving with the final
                    // reply are kept.
                    if ((bool)summaryResult["Complete"])
                        break;

                    // wait longer with each attempt that made no progress
                    System.Threading.Thread.Sleep(SLEEP_DURATION + (SLEEP_DURATION * numRetries));
                }
            }
            catch (ProgressUtilities.UserCancelledException ucex)
            {
                _btLog.LogError(ucex);
                throw ucex;
            }
            catch (Exception e)
            {
                _btLog.LogError(e);
                throw e;
            }
            // Reaching the limit throws, and partial results are not returned.
            if (numRetries >= MAX_NO_PROGRESS_RETRIES)
            {
                throw new Exception("The maximum number of retries has been reached, and the server has not made progress sending citations");
            }
            return btCiteInfos;
        }

        private void UpdateProgress(ProgressUtilities.ProgressUtility progUtility, List<BTServiceIOObjects.BTCitationInfo> citeInfos, string progFormatString)
        {
            // The meter does not move until at least one result exists. The last result's
            // ParagraphId must convert to an int.
            if (citeInfos.Count > 0)
            {
                // take a step based upon our paragraph ids (very biased towards our paragraph result info)
                int newParagraphId = Convert.ToInt32(citeInfos[citeInfos.Count - 1].ParagraphId);
                progUtility.StepAbsolute(newParagraphId);
                progUtility.Text = String.Format(progFormatString, newParagraphId, progUtility.MaxSize);
            }
        }

        private List<BTServiceIOObjects.BTCitationInfo> SortCitationResults(List<BTServiceIOObjects.BTCitationInfo> citeInfos)
        {
            return citeInfos;
        }

        #endregion
    }
}
