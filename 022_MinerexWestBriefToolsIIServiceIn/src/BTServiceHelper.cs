/*
 * Wraps one BTServiceRequest and one BriefToolsLog. Each public method logs entry, makes one or
 * more service calls, turns the hashtable replies into typed lists and logs exit only on success.
 * The collection and document methods make a single request, and some of them turn an InvalidUser
 * status into UserIneligibleException. Citation and paragraph checking is a two-step job: submit
 * the inputs under a fresh Guid, then poll GetResults page by page until the service reports
 * completion or a retry limit trips. The public overloads run that polling through
 * ProgressUtility.ThreadSafeInvoke and always call End afterwards.
 */
using System.Collections.Generic;
using Minerex.West.Welvolia;
using Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common.ProgressUtilities;
using Minerex.West.Welvolia.Integration;
using System.Threading;
using System.Collections;
using Minerex.West.BriefToolsII.ServiceIntegration.ServiceExceptions;
using System;

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    public class BTServiceHelper : IServiceHelper
    {
        /// <summary>
        /// Limit on consecutive DBConnectionFailure polls; any Success poll resets the count, so
        /// with 2000 ms sleeps this is about 100 s of continuous failure.
        /// </summary>
        private const int MAX_ERROR_RETRIES = 50;
        /// <summary>
        /// Limit on consecutive successful polls that return zero results; 20 polls × 2000 ms gives
        /// about 40 s without new results before giving up.
        /// </summary>
        private const int MAX_PROGRESS_STALLED_RETRIES = 20;
        /// <summary>
        /// Pause in milliseconds between polls, and between animation steps in PerformProgress.
        /// </summary>
        private const int SLEEP_DURATION = 2000;
        /// <summary>
        /// Page size passed to GetResults; each poll asks for at most this many results starting at
        /// the current offset.
        /// </summary>
        private const int NUM_CITATIONS_PER_RESPONSE = 100;

        /// <summary>
        /// Created once in the constructor and shared by every call made through this helper
        /// instance.
        /// </summary>
        private BTServiceRequest ServiceRequest { get; set; }
        private BriefToolsLog Log { get; set; }

        #region Public methods

        public BTServiceHelper()
        {
            ServiceRequest = new BTServiceRequest();
            Log = new BriefToolsLog();
        }

        /// <summary>
        /// Forwards the deletion unchanged; any failure is logged and rethrown, so the exit entry
        /// is written only when the request succeeds.
        /// </summary>
        public void DeleteDocuments(string userid, List<string> documentIds)
        {
            Log.LogEntry(string.Format("DeleteDocuments: userid {0}", userid));
            
            try
            {
                ServiceRequest.DeleteDocuments(userid, documentIds);
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw e;
            }

            Log.LogExit("DeleteDocuments");
        }

        /// <summary>
        /// Flattens the documents of every collection in the reply into one list, keeping the
        /// service's order. For example, collections holding 2 and 3 documents give a list of 5.
        /// The reply's status code is not inspected here.
        /// </summary>
        public List<BTDocumentInfo> UpdateRelationships(string userid, List<BTCollectionReference> btCollectionReferences)
        {
            Log.LogEntry(string.Format("UpdateRelationships: userid {0}", userid));

            var documentInfos = new List<BTDocumentInfo>();
            try
            {
                var resp = new RetrieveCollectionsResponse(ServiceRequest.UpdateRelationships(userid, btCollectionReferences));

                foreach(var collectionInfo in resp.Collection)
                {
                    foreach(var documentInfo in collectionInfo.Documents)
                    {
                        documentInfos.Add(documentInfo);
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw e;
            }

            Log.LogExit("UpdateRelationships");
            return documentInfos;
        }

        public void DeleteCollections(string userid, List<string> collectionIds)
        {
            Log.LogEntry(string.Format("DeleteCollections: userid {0}", userid));
            
            try
            {
                ServiceRequest.DeleteCollections(userid, collectionIds);
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw e;
            }
            
            Log.LogExit("DeleteCollections");
        }

        /// <summary>
        /// Sends one hashtable per input and returns the ids of the collections the reply lists, in
        /// reply order.
        /// </summary>
        public List<string> AddCollections(string userid, List<BTCollectionInput> collectionInputs)
        {
            Log.LogEntry("AddCollections: userid {0}", userid);

            var createdCollectionIds = new List<string>();
            try
            {
                // ConvertAll up-casts each input to the shared interface so GetInputHashtables can
                // call GetHashtable on it.
                var resp = new RetrieveCollectionsResponse(ServiceRequest.AddCollections(userid, GetInputHashtables(collectionInputs.ConvertAll(input => (BTServiceInputBase)input))));

                // An InvalidUser status becomes UserIneligibleException; the catch below rethrows
                // it without logging.
                if ((int)BriefToolsStatusCode.InvalidUser == resp.ServiceStatus.StatusCode)
                {
                    throw new UserIneligibleException();
                }

                foreach (var collectionInfo in resp.Collection)
                {
                    createdCollectionIds.Add(collectionInfo.CollectionId);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            Log.LogExit("AddCollections");

            return createdCollectionIds;
        }

        /// <summary>
        /// Builds a parallel ArrayList, one hashtable per input in the same order; an empty list
        /// gives an empty ArrayList.
        /// </summary>
        private ArrayList GetInputHashtables(List<BTServiceInputBase> serviceInputs)
        {
            var hashtables = new ArrayList();
            foreach (var input in serviceInputs)
            {
                hashtables.Add(input.GetHashtable());
            }
            return hashtables;
        }

        /// <summary>
        /// Returns the reply's Collection list as is, with no status check.
        /// </summary>
        public List<BTCollectionInfo> RetrieveRelationshipInfo(string userid, List<string> citationIds)
        {
            Log.LogEntry(string.Format("RetrieveRelationshipInfo: userid {0}", userid));

            List<BTCollectionInfo> colInfos = null;

            try
            {
                RetrieveCollectionsResponse collectionInfoResponse = new RetrieveCollectionsResponse(ServiceRequest.GetRelationships(userid, citationIds));

                colInfos = collectionInfoResponse.Collection;
            }
            catch (Exception e)
            {
                throw e;
            }

            Log.LogExit("RetrieveRelationshipInfo");

            return colInfos;
        }

        public List<BTCollectionInfo> RetrieveCollectionInfo(string userid)
        {
            Log.LogEntry(string.Format("RetrieveCollectionInfo: userid {0}", userid));

            List<BTCollectionInfo> colInfos = null;

            try
            {
                // The list is taken from the reply before the status check, but an InvalidUser
                // status throws, so callers never receive it in that case.
                RetrieveCollectionsResponse collectionInfoResponse = new RetrieveCollectionsResponse(ServiceRequest.GetCollections(userid));

                colInfos = collectionInfoResponse.Collection;

                if ((int)BriefToolsStatusCode.InvalidUser == collectionInfoResponse.ServiceStatus.StatusCode)
                {
                    throw new UserIneligibleException();
                }
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw e;
            }

            Log.LogExit("RetrieveCollectionInfo");

            return colInfos;
        }

        /// <summary>
        /// Looks up the named collections and returns them with their documents; the status code is
        /// not checked.
        /// </summary>
        public List<BTCollectionInfo> RetrieveCollectionInfo(string userid, List<string> collectionIds)
        {
            Log.LogEntry(string.Format("RetrieveCollectionInfo: userid {0}", userid));

            List<BTCollectionInfo> colInfos = null;

            try
            {
                RetrieveCollectionsResponse collectionInfoResponse = new RetrieveCollectionsResponse(ServiceRequest.GetCollectionDocuments(userid, collectionIds));


                colInfos = collectionInfoResponse.Collection;
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw e;
            }

            Log.LogExit("RetrieveCollectionInfo");

            return colInfos;
        }

        /// <summary>
        /// Runs the polling overload through ThreadSafeInvoke and casts its object result back to
        /// the list. Only cancellation is logged here, because the inner method already logs other
        /// failures. End runs in the finally block on success, cancellation and error alike.
        /// </summary>
        public List<BTCitationInfo> RetrieveCitationInfo(List<BTCitationInput> citations, bool bGetFlags, ProgressMeter progress)
        {
            Log.LogEntry(string.Format("RetrieveCitationInfo: bGetFlags {0}", bGetFlags));

            List<BTCitationInfo> colInfos = null;

            var progUtility = new ProgressUtility(progress, "Validating Cites");

            try
            {
                colInfos = (List<BTCitationInfo>)progUtility.ThreadSafeInvoke(() =>
                {
                    return RetrieveCitationInfo(citations, bGetFlags, progUtility);
                });
            }
            catch (UserCancelledException uce)
            {
                Log.LogInformation("RetrieveCitationInfo: User cancelled");
                throw uce;
            }
            finally
            {
                progUtility.End();
            }
            Log.LogExit("RetrieveCitationInfo");

            return colInfos;
        }

        /// <summary>
        /// Submits the citations, then polls for results. A background thread animates the progress
        /// bar until the first page arrives, then the bar counts real results.
        /// </summary>
        private List<BTCitationInfo> RetrieveCitationInfo(List<BTCitationInput> citations, bool bGetFlags, ProgressUtility progUtility)
        {
            var citationInfos = new List<BTCitationInfo>();
            // This value is overwritten with 60 by PerformProgress while it waits, and is restored
            // once after the first reply.
            progUtility.MaxSize = citations.Count;
            Thread showProgressThread = null;

            try
            {
                Guid processGuid = Guid.NewGuid();

                // Shared with the animation thread: PerformProgress keeps stepping while this is
                // null, so the first assignment in the loop ends its loop.
                var resultsResponse = (RetrieveCrackResultsResponse)null;
                object result = null;
                showProgressThread = new Thread(delegate(object o)
                {
                    result = new Invoker(() =>
                    {
                        // The captured local is passed by ref, so PerformProgress reads the same
                        // variable the polling loop assigns.
                        return PerformProgress(progUtility, ref resultsResponse);
                    }).Invoke();
                });

                // The thread starts before the submit call so that the bar moves while
                // ProcessCitations is running.
                showProgressThread.Start();
                ServiceRequest.ProcessCitations(Session.GetSession(), citations, bGetFlags, processGuid);

                // startIndex is the offset of the first result not yet read; progress counts
                // consecutive empty successful polls.
                var startIndex = 0;
                var progress = 0;
                var numErrorRetries = 0;
                var seriousConsecutiveResponseCount = false;
                while (numErrorRetries < MAX_ERROR_RETRIES && progress < MAX_PROGRESS_STALLED_RETRIES)
                {
                    var responseTbl = ServiceRequest.GetResults(Session.GetSession(), processGuid, startIndex, NUM_CITATIONS_PER_RESPONSE);
                    resultsResponse = new RetrieveCrackResultsResponse(responseTbl);

                    // The thread is stopped and joined once a real reply exists, so that only this
                    // thread steps the bar from here on.
                    if (showProgressThread.IsAlive)
                    {
                        showProgressThread.Abort();
                        showProgressThread.Join();
                    }

                    // Runs once, on the first reply, to replace the animation's range of 60 with
                    // the citation count.
                    if (!seriousConsecutiveResponseCount)
                    {
                        seriousConsecutiveResponseCount = true;
                        progUtility.MaxSize = citations.Count;
                    }

                    // && binds tighter than ||, so the loop stops on (Complete and Success) or on
                    // SourceNotFound whatever Complete says. A Success reply that is not yet
                    // Complete keeps polling.
                    if (resultsResponse.Complete && (int)BriefToolsStatusCode.Success == resultsResponse.ServiceStatus.StatusCode || (int)BriefToolsStatusCode.SourceNotFound == resultsResponse.ServiceStatus.StatusCode)
                    {
                        break;
                    }

                    // DBConnectionFailure is retried. Any other non-Success status throws at once,
                    // and Success clears the failure count.
                    if ((int)BriefToolsStatusCode.DBConnectionFailure == resultsResponse.ServiceStatus.StatusCode)
                    {
                        ++numErrorRetries;
                    }
                    else if ((int)BriefToolsStatusCode.Success != resultsResponse.ServiceStatus.StatusCode)
                    {
                        throw new Exception("Error retrieving response from BriefTools service.  StatusCode of " + resultsResponse.ServiceStatus.StatusCode);
                    }
                    else
                    {
                        numErrorRetries = 0;
                    }

                    // Only a Success reply with zero results counts as stalled. Example: polls
                    // returning 0, 0, 0, 5 results leave the counter at 1, 2, 3, then 0, and
                    // startIndex moves forward by 5.
                    if (0 == resultsResponse.FoundCount && (int)BriefToolsStatusCode.Success == resultsResponse.ServiceStatus.StatusCode)
                    {
                        ++progress;
                    }
                    else
                    {
                        progress = 0;
                    }
                    progUtility.Step(resultsResponse.FoundCount);
                    startIndex += resultsResponse.FoundCount;

                    citationInfos.AddRange(resultsResponse.CitationResult);
                    Thread.Sleep(SLEEP_DURATION);
                }

                // The loop ends by break or by a limit; only the limit case reaches this throw.
                if (numErrorRetries >= MAX_ERROR_RETRIES || progress >= MAX_PROGRESS_STALLED_RETRIES)
                {
                    throw new Exception("Error retrieving response from BriefTools service. The maximum number of retries has been reached.");
                }

                // The reply that triggered the break was not added inside the loop, so its results
                // are appended here.
                citationInfos.AddRange(resultsResponse.CitationResult);
            }
            catch (UserCancelledException uce)
            {
                Log.LogInformation("RetrieveCitationInfo: User cancelled");
                throw uce;
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw e;
            }
            finally
            {
                // Covers failures that happen before the first reply, for example in
                // ProcessCitations, when the animation thread is still running.
                if (showProgressThread != null && showProgressThread.IsAlive)
                {
                    showProgressThread.Abort();
                    showProgressThread.Join();
                }
            }

            return citationInfos;
        }

        /// <summary>
        /// Same wrapper as RetrieveCitationInfo, but for paragraphs; End is always called in the
        /// finally block.
        /// </summary>
        public List<BTCitationInfo> RetrieveParagraphInfo(List<BTParagraphInput> paragraphs, bool bGetFlags, ProgressMeter progress)
        {
            Log.LogEntry(string.Format("RetrieveParagraphInfo: bGetFlags {0}", bGetFlags));

            List<BTCitationInfo> colInfos = null;

            var progUtility = new ProgressUtility(progress, "Validating Cites");

            try
            {
                colInfos = (List<BTCitationInfo>)progUtility.ThreadSafeInvoke(() =>
                {
                    return RetrieveParagraphInfo(paragraphs, bGetFlags, progUtility);
                });
            }
            catch (UserCancelledException uce)
            {
                Log.LogInformation("RetrieveCitationInfo: User cancelled");
                throw uce;
            }
            finally
            {
                progUtility.End();
            }
            Log.LogExit("RetrieveCitationInfo");

            return colInfos;
        }

        /// <summary>
        /// Same polling scheme as the citation overload without the animation thread. The bar is
        /// driven by the paragraph id of the last result in each page.
        /// </summary>
        private List<BTCitationInfo> RetrieveParagraphInfo(List<BTParagraphInput> paragraphs, bool bGetFlags, ProgressUtility progUtility)
        {
            var citationInfos = new List<BTCitationInfo>();

            try
            {
                progUtility.MaxSize = paragraphs.Count;
                Guid processGuid = Guid.NewGuid();

                var resultsResponse = (RetrieveCrackResultsResponse)null;
                ServiceRequest.ProcessParagraphs(Session.GetSession(), paragraphs, bGetFlags, processGuid);

                var startIndex = 0;
                var progress = 0;
                var numErrorRetries = 0;
                while (numErrorRetries < MAX_ERROR_RETRIES && progress < MAX_PROGRESS_STALLED_RETRIES)
                {
                    var responseTbl = ServiceRequest.GetResults(Session.GetSession(), processGuid, startIndex, NUM_CITATIONS_PER_RESPONSE);
                    resultsResponse = new RetrieveCrackResultsResponse(responseTbl);

                    if (resultsResponse.Complete && (int)BriefToolsStatusCode.Success == resultsResponse.ServiceStatus.StatusCode || (int)BriefToolsStatusCode.SourceNotFound == resultsResponse.ServiceStatus.StatusCode)
                    {
                        break;
                    }

                    if ((int)BriefToolsStatusCode.DBConnectionFailure == resultsResponse.ServiceStatus.StatusCode)
                    {
                        ++numErrorRetries;
                    }
                    else if ((int)BriefToolsStatusCode.Success != resultsResponse.ServiceStatus.StatusCode)
                    {
                        throw new Exception("Error retrieving response from BriefTools service.  StatusCode of " + resultsResponse.ServiceStatus.StatusCode);
                    }
                    else
                    {
                        numErrorRetries = 0;
                    }

                    if (0 == resultsResponse.FoundCount && (int)BriefToolsStatusCode.Success == resultsResponse.ServiceStatus.StatusCode)
                    {
                        ++progress;
                    }
                    else
                    {
                        progress = 0;
                    }
                    startIndex += resultsResponse.FoundCount;


                    citationInfos.AddRange(resultsResponse.CitationResult);

                    if (resultsResponse.CitationResult.Count > 0)
                    {
                        // ParagraphId must parse as an integer. Example: if the last result is in
                        // paragraph "12" out of 40 inputs, the bar is set to 12 and the text reads
                        // "...12 paragraphs out of 40...".
                        int paraNumber = Convert.ToInt32(resultsResponse.CitationResult[resultsResponse.CitationResult.Count - 1].ParagraphId);
                        progUtility.StepAbsolute(paraNumber);
                        progUtility.Text = "Looking for citations...\nFound cites in " + paraNumber + " paragraphs out of " + paragraphs.Count + " so far.";
                    }
                    Thread.Sleep(SLEEP_DURATION);
                }

                if (numErrorRetries >= MAX_ERROR_RETRIES || progress >= MAX_PROGRESS_STALLED_RETRIES)
                {
                    throw new Exception("Error retrieving response from BriefTools service. The maximum number of retries has been reached.");
                }

                // As in the citation overload, this adds the results of the reply that caused the
                // break.
                citationInfos.AddRange(resultsResponse.CitationResult);

            }
            catch (UserCancelledException uce)
            {
                Log.LogInformation("RetrieveCitationInfo: User cancelled");
                throw uce;
            }
            catch (Exception e)
            {
                Log.LogError(e);
                throw e;
            }
            return citationInfos;
        }

        #endregion
        #region Private helper methods

        /// <summary>
        /// Parameterless delegate used to wrap the PerformProgress call inside the animation
        /// thread.
        /// </summary>
        public delegate object Invoker();
        /// <summary>
        /// Steps the bar every SLEEP_DURATION until the shared response reference becomes non-null.
        /// Whenever MaxSize reads 1 it is set back to 60, and DoEvents runs after each step. It
        /// always returns null.
        /// </summary>
        private object PerformProgress(ProgressUtility progUtility, ref RetrieveCrackResultsResponse resultsResponse)
        {
            try
            {
                progUtility.MaxSize = 60;
                while (resultsResponse == null)
                {
                    progUtility.Step();
                    Thread.Sleep(SLEEP_DURATION);
                    if (progUtility.MaxSize == 1)
                    {
                        progUtility.MaxSize = 60;
                    }
                    progUtility.DoEvents();
                }

            }
            catch (UserCancelledException)
            {
                // Cancellation here is only logged; the polling thread carries on.
                Log.LogInformation("PerformProgress: User cancelled");
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                Log.LogError(e);
            }
            return null;
        }
        #endregion
    }
}
