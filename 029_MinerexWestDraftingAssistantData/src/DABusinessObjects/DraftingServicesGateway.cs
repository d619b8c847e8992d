/*
 * Sits between the drafting assistant and the drafting services: it opens and closes
 * authentication sessions around requests, downloads litigation and transactional metadata, rule
 * files and document zips, and extracts them locally. An environment setting containing "Direct"
 * switches requests to the manager's Direct variants and skips session token handling.
 * UpdateMetadata drives a refresh: it counts requests, runs the litigation phase per state and
 * then the transactional phase per topic, reports progress through a callback wrapper, and asks
 * the user by dialog whether to stop after a failure. Authentication failures are logged and
 * thrown, while download failures are logged and mostly absorbed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Minerex.West.DataAccess;
using Minerex.West.Drafting.ServiceIntegration;
using Minerex.West.DraftingAssistant.DataAccess.DADataObjects;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// Class to interact with the Drafting Services
    /// </summary>
    class DraftingServicesGateway
    {
        /// <summary>
        /// Holds the service sessions and tokens; ResetOnePassUser disposes it when the signed-in
        /// credentials change.
        /// </summary>
        private ServiceManager _serviceManager;
        /// <summary>
        /// Taken from the override setting with null mapped to empty. Every branch tests it with a
        /// case-sensitive Contains("Direct"), so that word anywhere in the value selects the direct
        /// calls.
        /// </summary>
        private string _environment = String.Empty;
        /// <summary>
        /// Snapshot of the credentials, compared by ResetOnePassUser to detect a new sign-in; token
        /// requests read credentials from _config instead.
        /// </summary>
        private string _opUser = String.Empty;
        private string _opPassword = String.Empty;
        /// <summary>
        /// Static, so each new gateway replaces the configuration object seen by all instances.
        /// </summary>
        private static Config _config;
        /// <summary>
        /// Set when the user stops the transactional phase from the error dialog; UpdateMetadata
        /// reads it afterwards to decide whether to advance the transactional check stamp.
        /// </summary>
        private bool _transStopped;

        /// <summary>
        /// Creates a Instance of Services Gateway
        /// Needed to use the drafting services
        /// </summary>
        internal DraftingServicesGateway()
        {
            // The environment and credential snapshots are taken once here, and _environment is
            // not refreshed afterwards.
            _serviceManager = new ServiceManager();
            _config = new Config();
            _environment = _config.OverrideServicesEnv ?? String.Empty;
            _opUser = _config.OnePassUserName;
            _opPassword = _config.OnePassPassword;
        }

        /// <summary>
        /// Return the current session object for the Application Proc ID
        /// </summary>
        internal Session CurrentSession
        {
            get
            {
                // Returns whatever session the manager holds without creating or renewing one, so
                // callers that need a live token call InitializeSession first.
                return _serviceManager.GetSession;
            }
        }

        /// <summary>
        /// Invokes a request to updated and download the latest transactional/litigation 
        /// documents based on the saved jurisdcitions, to the file system
        /// </summary>
        /// <param name="callbackObj"></param>
        internal void UpdateMetadata(object callbackObj)
        {
            AsyncWrapper callbackEvents = null;
            object callBackObj = callbackObj;

            // Runs outside the try, so an authentication failure thrown here reaches the caller
            // directly and the finally block, including DisposeSession, does not run.
            InitializeSession();

            try
            {
                string stateList = DraftingConfig.Instance.StateList;
                string[] transtopics = null;
                // Total passed to the progress callback. For example, 3 topics plus the state list
                // "TX,CA" with litigation enabled give 5; states are not counted when litigation
                // is off.
                int totalRequestCount = 0;
                // Each phase runs only when the configured law type contains that phase's marker
                // string.
                bool isTransEnabled = new Config().LawType.Contains(DraftingConfig.Instance.TransString);
                bool isLitEnabled = new Config().LawType.Contains(DraftingConfig.Instance.LitString);
                // Separate Config instance used only to write the check stamps at the end.
                Config tempConfig = new Config();

                if (isTransEnabled)
                {
                    // Asks for topics changed since the last transactional check. An empty array
                    // covers both "nothing changed" and a failed request.
                    transtopics = GetTransactionalTopics();

                    totalRequestCount += transtopics.Length;
                }

                // The refresh proceeds when there is a state list or at least one topic; with
                // neither, no callback is hooked up and no stamp changes.
                if ((!String.IsNullOrEmpty(stateList) || (transtopics != null && transtopics.Length > 0)))
                {
                    if (callBackObj != null)
                    {
                        // One wrapper is shared by both phases by reference. Its Cancelled flag is
                        // checked before each request and after each phase.
                        callbackEvents = new AsyncWrapper(callBackObj);
                        callbackEvents.AddEventCallback();
                    }

                    // Litigation runs before any topic metadata is downloaded. A cancel during it
                    // returns early, and that return still passes through the finally block.
                    if (isLitEnabled && !String.IsNullOrEmpty(stateList))
                    {
                        // Entries are used exactly as split, with no trimming, so "TX, CA" yields
                        // " CA" as a state key.
                        string[] stateArr = stateList.Split(',');
                        totalRequestCount += stateArr.Length;

                        ProcessLitigationMetadata(stateArr, ref callbackEvents, totalRequestCount);

                        if (callbackEvents != null && callbackEvents.Cancelled)
                            return;
                    }

                    if (isTransEnabled && transtopics != null)
                    {
                        // Cleared before the loop so a stop from an earlier refresh does not hold
                        // back this run's stamp.
                        _transStopped = false;
                        if (transtopics.Length > 0)
                        {
                            ProcessTransactionalMetadata(transtopics, ref callbackEvents, totalRequestCount);
                        }

                        if (callbackEvents != null && callbackEvents.Cancelled)
                            return;

                        // The transactional stamp moves only when that phase finished without a
                        // cancel or a stop. It becomes the "since" date for the next topic request.
                        if (!_transStopped)
                            tempConfig.TCULastChecked = System.DateTime.Now.ToString();
                    }

                    // The general check stamp is written whenever this block finishes without a
                    // cancel or exception. This holds even if some downloads failed or the user
                    // stopped a phase from the dialog.
                    tempConfig.CULastChecked = System.DateTime.Now.ToString();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the phases or the stamp writes ends the refresh here; it goes
                // to the event log and is not rethrown.
                LogError(ex.Message);
            }
            finally
            {
                // A closing callback is sent only when the refresh was not cancelled, and then the
                // wrapper is disposed. It carries a zero count, an empty id and true as the fifth
                // argument, unlike the per-item calls.
                if (callbackEvents != null && !callbackEvents.Cancelled)
                {
                    List<object> javascriptCallbackArgs = new List<object>();
                    javascriptCallbackArgs.Add(null);
                    javascriptCallbackArgs.Add(0);
                    javascriptCallbackArgs.Add("");
                    javascriptCallbackArgs.Add(false);
                    javascriptCallbackArgs.Add(true);
                    javascriptCallbackArgs.Add(callbackEvents);

                    callbackEvents.CallEvent(javascriptCallbackArgs);

                    callbackEvents.Dispose();
                    callbackEvents = null;
                }

                DisposeSession();
            }
        }

        /// <summary>
        /// Gets topics for transactional docs
        /// </summary>
        /// <returns></returns>
        internal string[] GetTransactionalTopics()
        {
            Stream data = null;

            Config tempConfig = new Config();
            // The stamp is stored as text and parsed with the current culture. A value that is not
            // a date throws, which UpdateMetadata's catch logs.
            DateTime dt = Convert.ToDateTime(tempConfig.TCULastChecked);
            RequestTopics requestTopic = null;
            requestTopic = new RequestTopics(dt);

            // Exceptions from the request itself are not caught in this method and reach the
            // caller.
            if (!_environment.Contains("Direct"))
            {
                data = _serviceManager.GetTopics(requestTopic);
            }
            else
            {
                data = _serviceManager.GetTopicsDirect(requestTopic);
            }

            if (data != null)
            {
                try
                {
                    // Reading starts from position 0 regardless of where the service left the
                    // stream.
                    data.Seek(0, SeekOrigin.Begin);

                    StreamReader deserializeStream = new StreamReader(data);
                    String jsonResponse = deserializeStream.ReadToEnd();
                    
                    // A status reply with code 1 and a description containing "no document"
                    // (case-insensitive) means no topics. Any other reply, or text that does not
                    // parse as a status object, falls through.
                    try
                    {
                        ResponseBasic response = new ResponseBasic();
                        response = response.ToJsonObjectFromString<ResponseBasic>(jsonResponse);
                        if (response.ServiceStatus.StatusCode == 1 && response.ServiceStatus.StatusDescription.ToLower().Contains("no document"))
                        {
                            return new string[] { };
                        }
                    }
                    catch (Exception) { }

                    // The body is taken as colon-separated topic ids, e.g. "a:b:c" gives three
                    // topics.
                    return jsonResponse.Split(':');
                }
                catch (Exception ex)
                {
                    // Reached only when reading the body fails. The stream is reread as a status
                    // reply so its description can be appended to the log, except for codes 0 and
                    // 1.
                    string additionalMsg = string.Empty;

                    //Attempt to log additional details from the service response, if we can parse it
                    try
                    {
                        data.Seek(0, SeekOrigin.Begin);

                        StreamReader deserializeStream = new StreamReader(data);
                        String jsonResponse = deserializeStream.ReadToEnd();

                        ResponseBasic response = new ResponseBasic();
                        response = response.ToJsonObjectFromString<ResponseBasic>(jsonResponse);
                        if (response.ServiceStatus.StatusCode != 0 && response.ServiceStatus.StatusCode != 1)
                        {
                            additionalMsg = "  ServiceStatus response: " + response.ServiceStatus.StatusDescription;
                        }
                    }
                    catch (Exception) { }

                    LogError("Topics retrieval error: " + ex.Message + additionalMsg);

                    // Every failure path, like a null stream, yields an empty array, which
                    // UpdateMetadata treats the same as having no topics.
                    return new string[] { };
                }
            }
            return new string[] { };
        }

        /// <summary>
        /// Saves ePub download and related CSS based on the topics and date passed
        /// </summary>
        /// <param name="topics"></param>
        internal void ProcessTransactionalMetadata(string[] topics, ref AsyncWrapper callbackEvents, int totalRequestCount)
        {
            Stream data = null;

            Config tempConfig = new Config();
            // One since-date, from the last completed transactional phase, is used for every topic
            // in this run.
            DateTime dt = Convert.ToDateTime(tempConfig.TCULastChecked);

            foreach (string topicId in topics)
            {
                // Cancellation is checked only before each request, so a topic already under way
                // finishes first.
                if (callbackEvents != null && callbackEvents.Cancelled)
                    break;

                RequestTopicMetadata requestTopic = null;
                requestTopic = new RequestTopicMetadata(topicId, dt);

                if (!_environment.Contains("Direct"))
                {
                    data = _serviceManager.GetTopicMetadata(requestTopic);
                }
                else
                {
                    data = _serviceManager.GetTopicMetadataDirect(requestTopic);
                }

                // A null response skips the topic silently, with no progress callback.
                if (data != null)
                {
                    try
                    {
                        // The progress callback fires before the download is unpacked, carrying
                        // the total count and the current topic id.
                        if (callbackEvents != null)
                        {
                            List<object> javascriptCallbackArgs = new List<object>();
                            javascriptCallbackArgs.Add(null);
                            javascriptCallbackArgs.Add(totalRequestCount);
                            javascriptCallbackArgs.Add(topicId);
                            javascriptCallbackArgs.Add(false);
                            javascriptCallbackArgs.Add(false);
                            javascriptCallbackArgs.Add(callbackEvents);

                            callbackEvents.CallEvent(javascriptCallbackArgs);
                        }

                        // Unpacks the downloaded zip as transactional content. Anything it throws
                        // is handled below for this topic only.
                        UpdateImplementer.ProcessZipStream(data, LawType.Transactional);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // On failure, the same stream is reread from the start and parsed as a
                            // possible status reply.
                            data.Seek(0, SeekOrigin.Begin);

                            StreamReader deserializeStream = new StreamReader(data);
                            String jsonResponse = deserializeStream.ReadToEnd();

                            ResponseBasic response = new ResponseBasic();
                            response = response.ToJsonObjectFromString<ResponseBasic>(jsonResponse);
                            // Codes 0 and 1 are not shown, and the loop moves on to the next
                            // topic. For other codes the user is asked; Yes marks the phase
                            // stopped and leaves the loop, which keeps UpdateMetadata from
                            // advancing the transactional stamp.
                            if (response.ServiceStatus.StatusCode != 0 && response.ServiceStatus.StatusCode != 1)
                            {
                                DialogResult result = HandleError(response.ServiceStatus.StatusDescription);
                                if (result == DialogResult.Yes)
                                {
                                    _transStopped = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // When the body is not a readable status, the original exception is
                            // logged and shown instead, with the same Yes-to-stop choice.
                            string wwMsg = "";
                            wwMsg = "Unable to download. " + ex.Message;
                            DraftingLog.Instance.LogError(wwMsg, ex);

                            DialogResult result = HandleError(wwMsg);
                            if (result == DialogResult.Yes)
                            {
                                _transStopped = true;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // Runs on every path, including the break from the dialog, so each topic's
                        // stream is disposed before the next request reuses the variable.
                        if (data != null)
                            data.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Save Litigation related metadata and initals for the jurisdictions passed
        /// </summary>
        /// <param name="states"></param>
        internal void ProcessLitigationMetadata(string[] stateArr, ref AsyncWrapper callbackEvents, int totalRequestCount)
        {
            Stream data = null;

            // Built once per run. Dictionary.Add throws on a duplicate jurisdiction name, which
            // ends the refresh through UpdateMetadata's catch.
            var installedJuridictions = PopulateInstalledList();

            foreach (string state in stateArr)
            {
                if (callbackEvents != null && callbackEvents.Cancelled)
                    break;

                RequestMetadata requestMetadata = null;
                
                // An installed state is requested with its stored update time; a state not
                // installed, or an empty installed list, gets the request without a date.
                if (installedJuridictions != null && installedJuridictions.Count > 0)
                {
                    if (installedJuridictions.ContainsKey(state))
                    {
                        requestMetadata = new RequestMetadata(state, installedJuridictions[state].UpdateDateTime);
                    }
                    else
                    {
                        requestMetadata = new RequestMetadata(state);
                    }
                }
                else
                {
                    requestMetadata = new RequestMetadata(state);
                }

                if (!_environment.Contains("Direct"))
                {
                    data = _serviceManager.GetJurisdictionalMetadata(requestMetadata);
                }
                else
                {
                    data = _serviceManager.GetJurisdictionalMetadataDirect(requestMetadata);
                }

                if (data != null)
                {
                    try
                    {
                        if (callbackEvents != null)
                        {
                            List<object> javascriptCallbackArgs = new List<object>();
                            javascriptCallbackArgs.Add(null);
                            javascriptCallbackArgs.Add(totalRequestCount);
                            javascriptCallbackArgs.Add(state);
                            javascriptCallbackArgs.Add(false);
                            javascriptCallbackArgs.Add(false);
                            javascriptCallbackArgs.Add(callbackEvents);

                            callbackEvents.CallEvent(javascriptCallbackArgs);
                        }

                        // Unpacked with the state name rather than a law type.
                        UpdateImplementer.ProcessZipStream(data, state);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            data.Seek(0, SeekOrigin.Begin);

                            StreamReader deserializeStream = new StreamReader(data);
                            String jsonResponse = deserializeStream.ReadToEnd();

                            ResponseBasic response = new ResponseBasic();
                            response = response.ToJsonObjectFromString<ResponseBasic>(jsonResponse);
                            // Same status handling as the transactional loop, except that Yes only
                            // ends this loop. No flag is set and Cancelled stays false, so
                            // UpdateMetadata still runs the transactional phase afterwards.
                            if (response.ServiceStatus.StatusCode != 0 && response.ServiceStatus.StatusCode != 1)
                            {
                                DialogResult result = HandleError(response.ServiceStatus.StatusDescription);
                                if (result == DialogResult.Yes)
                                {
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            string wwMsg = "";
                            wwMsg = "Unable to download. " + ex.Message;
                            DraftingLog.Instance.LogError(wwMsg, ex);

                            DialogResult result = HandleError(wwMsg);
                            if (result == DialogResult.Yes)
                            {
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // Disposes each state's stream on every path, including the break.
                        if (data != null)
                            data.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Takes ownership of the stream and always disposes it. It opens no session but always
        /// calls DisposeSession at the end; processing errors are logged, not thrown.
        /// </summary>
        internal void ProcessMetadataStream(Stream data, LawType lawType)
        {
            try
            {
                if (data != null)
                {
                    try
                    {
                        UpdateImplementer.ProcessMetadataFileStream(data, lawType);
                    }
                    catch (Exception ex)
                    {
                        LogError(ex.Message);
                    }
                }
            }
            finally
            {
                if (data != null)
                    data.Dispose();

                DisposeSession();
            }
        }

        /// <summary>
        /// Returns the rules stream for the passed in id in ajax
        /// </summary>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        internal Stream GetRulesDocStream(string ruleID)
        {
            // The session is closed in the finally block even when the extracted stream is
            // returned.
            InitializeSession();

            try
            {
                // The service returns a zip, and the entry named after the rule id with an .xml
                // extension is extracted, e.g. id r1 gives r1.xml. Errors are not caught here and
                // reach the caller after the session is closed.
                using (Stream ruleData = GetFileZipFromService(ruleID))   //gets the rule zip file- GUID.zip
                {
                    if (ruleData != null)
                    {
                        ZipUtils zipFileUtils = new ZipUtils(ruleData);
                        Stream returnRuleFile = zipFileUtils.ExtractFileToStream(ruleID + ".xml");
                        return returnRuleFile;
                    }
                }
            }
            finally
            {
                DisposeSession();
            }
            // Reached only when the service returned no stream.
            return null;
        }

        /// <summary>
        /// Download the document and extract to the file system for display
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="extractPath"></param>
        /// <returns></returns>
        internal bool PutDocumentToFileSystem(ModelDocument doc, string extractPath)
        {
            InitializeSession();

            //check to build file name
            string extractFile = doc.ID + doc.DocExtension;
            // Stays false unless extraction reports success. Errors from the request itself are
            // not caught and propagate after the session is closed.
            bool status = false;

            try
            {
                using (Stream docData = GetFileZipFromService(doc.ID))
                {
                    if (docData != null)
                    {
                        try
                        {
                            ZipUtils zipFileUtils = new ZipUtils(docData);
                            // The zip entry is the id plus the document's extension, written under
                            // the document's name in extractPath.
                            status = zipFileUtils.ExtractFileToFileSystem(extractFile, doc.Name, extractPath);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                // After an extraction failure, the body is reread as a status
                                // reply to log the service's description. If that also fails, the
                                // extraction error is logged instead; either way the method
                                // returns false.
                                docData.Seek(0, SeekOrigin.Begin);

                                StreamReader deserializeStream = new StreamReader(docData);

                                String jsonResponse = deserializeStream.ReadToEnd();

                                ResponseBasic response = new ResponseBasic();
                                response = response.ToJsonObjectFromString<ResponseBasic>(jsonResponse);

                                DraftingLog.Instance.LogError("Message from get document request: " + response.ServiceStatus.StatusDescription, ex);
                            }
                            catch (Exception)
                            {
                                string tempMsg = "Unable to get document. " + ex.Message;
                                DraftingLog.Instance.LogError(tempMsg, ex);
                            }
                        }
                    }
                }
            }
            finally
            {
                DisposeSession();
            }

            return status;
        }

        /// <summary>
        /// Download the a set of documents and extract to the file system
        /// </summary>
        /// <param name="docs"></param>
        /// <param name="extractPath"></param>
        /// <returns></returns>
        internal bool PutDocumentsToFileSystem(List<ModelDocument> docs, string extractPath)
        {
            InitializeSession();

            bool status = false;
            // All ids go into one batch request, which returns a single zip holding every
            // document.
            var list = new List<string>(docs.Count);

            foreach (var doc in docs)
            {
                list.Add(doc.ID);
            }

            try
            {
                using (Stream docData = GetFileZipFromService(list))
                {
                    if (docData != null)
                    {
                        ZipUtils zipFileUtils = new ZipUtils(docData);
                        string extractFile = string.Empty;
                        // Starts true and drops to false on any failed extraction, but the loop
                        // continues so the remaining documents are still written. A null response
                        // leaves it false.
                        status = true;
                        foreach (ModelDocument doc in docs)
                        {
                            extractFile = doc.ID + doc.DocExtension;
                            if (!zipFileUtils.ExtractFileToFileSystem(extractFile, doc.Name, extractPath))
                            {
                                status = false;
                            }
                        }
                    }
                }
            }
            finally
            {
                DisposeSession();
            }

            return status;
        }

        /// <summary>
        /// Returns the SAML Token
        /// </summary>
        /// <returns></returns>
        internal string CreateSamlToken()
        {
            // Opens or renews the session, then returns its token; DeleteSamlToken closes it
            // again.
            InitializeSession();
            Session currentSession = _serviceManager.GetSession;

            return currentSession.SamlToken;
        }

        /// <summary>
        /// Deletes the SAML Token
        /// </summary>
        /// <returns></returns>
        internal void DeleteSamlToken()
        {
            DisposeSession();
        }

        /// <summary>
        /// Returns a transfer token
        /// </summary>
        /// <returns></returns>
        internal string GetTransferToken()
        {
            // Uses the credentials currently in _config. A non-zero status goes to
            // CheckOnepassErrors, which logs, may open a redirect page, and then throws.
            ResponseOnepass response = _serviceManager.GetTransferToken(_config.OnePassUserName, _config.OnePassPassword);
            if (response.ServiceStatus.StatusCode != 0)
            {
                CheckOnepassErrors(response.ServiceStatus);
                return null;
            }

            return response.Header.AuthenticationToken;
        }

        /// <summary>
        /// Returns the SAML Token associated with the OnePass account.
        /// </summary>
        /// <returns></returns>
        internal string CreateOnePassSamlToken()
        {
            // Requests a fresh OnePass token on every call, with no expiry check.
            InitializeOnePassSession();
            Session currentSession = _serviceManager.GetOnePassSession;

            return currentSession.SamlToken;
        }

        /// <summary>
        /// Deletes the SAML Token associated with the OnePass account.
        /// </summary>
        /// <returns></returns>
        internal void DeleteOnePassSamlToken()
        {
            DisposeOnePassSession();
        }

        /// <summary>
        /// Returns a OnePass transfer token
        /// </summary>
        /// <returns></returns>
        internal string GetOnePassTransferToken()
        {
            // Same status handling as GetTransferToken, against the OnePass endpoint.
            ResponseOnepass response = _serviceManager.GetOnePassTransferToken(_config.OnePassUserName, _config.OnePassPassword);
            if (response.ServiceStatus.StatusCode != 0)
            {
                CheckOnepassErrors(response.ServiceStatus);
                return null;
            }

            return response.Header.AuthenticationToken;
        }

        /// <summary>
        /// Returns a OnePass transfer token
        /// </summary>
        /// <returns></returns>
        internal string GetProductTransferToken(string productId)
        {
            // The product id is carried into the error, and the thrown message has no type-name
            // prefix.
            ResponseOnepass response = _serviceManager.GetProductTransferToken(productId, _config.OnePassUserName, _config.OnePassPassword);
            if (response.ServiceStatus.StatusCode != 0)
            {
                CheckOnepassErrorsWithProductId(productId, response.ServiceStatus);
                return null;
            }

            return response.Header.AuthenticationToken;
        }

        /// <summary>
        /// Gets a list of OnePass Products
        /// </summary>
        /// <returns></returns>
        internal string GetOnePassProducts()
        {
            // Pass-through to the manager with no session handling.
            return _serviceManager.GetOnePassProducts();
        }

        /// <summary>
        /// Gets a list of OnePass Product
        /// from a users existing profile
        /// </summary>
        /// <returns></returns>
        internal string GetOnePassProductsFromProfile(string identifier)
        {
            return _serviceManager.GetOnePassProductsFromProfile(identifier);
        }
        
        /// <summary>
        /// Gets the OnePass user profile URL.
        /// </summary>
        /// <returns></returns>
        internal string GetOnePassProfile()
        {
            return _serviceManager.GetOnePassProfile();
        }

        /// <summary>
        /// initialize the session 
        /// </summary>
        internal void InitializeSession()
        {
            // A token is requested only outside Direct environments and only once the held session
            // has expired, so repeated calls reuse a live token. A non-zero status throws through
            // CheckOnepassErrors.
            if (!_environment.Contains("Direct") && _serviceManager.CheckSessionExpired())
            {
                ResponseOnepass response = _serviceManager.CreateSamlToken(_config.OnePassUserName, _config.OnePassPassword);
                if (response.ServiceStatus.StatusCode != 0)
                {
                    CheckOnepassErrors(response.ServiceStatus);
                }
            }
        }

        /// <summary>
        /// Disposes Session
        /// </summary>
        internal void DisposeSession()
        {
            // Outside Direct environments, deletes the held token if there is one. A failed delete
            // status is only logged, and exceptions are logged and swallowed, which lets the
            // finally blocks that call this complete.
            if (!_environment.Contains("Direct"))
            {
                try
                {
                    Session currentSession = _serviceManager.GetSession;

                    if (currentSession != null)
                    {
                        if (!String.IsNullOrEmpty(currentSession.SamlToken))
                        {
                            ResponseGeneral generalResponse = _serviceManager.DeleteSamlToken();
                            if (generalResponse.ServiceStatus.StatusCode != 0)
                            {
                                CheckTokenErrors(generalResponse.ServiceStatus);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string errMsg = ex.Message;
                    errMsg = ex.Message;
                    LogError(errMsg);
                }
            }
        }

        /// <summary>
        /// Creates a session associated with OnePass credentials.
        /// </summary>
        internal void InitializeOnePassSession()
        {
            // Unlike InitializeSession, this always requests a token and ignores the environment
            // setting.
            ResponseOnepass response = _serviceManager.CreateOnePassSamlToken(_config.OnePassUserName, _config.OnePassPassword);
            if (response.ServiceStatus.StatusCode != 0)
            {
                CheckOnepassErrors(response.ServiceStatus);
            }
        }

        /// <summary>
        /// Disposes the session associated with OnePass credentials.
        /// </summary>
        internal void DisposeOnePassSession()
        {
            // Every exception here is swallowed without logging.
            try
            {
                Session currentSession = _serviceManager.GetSession;

                if (currentSession != null)
                {
                    if (!String.IsNullOrEmpty(currentSession.SamlToken))
                    {
                        ResponseGeneral generalResponse = _serviceManager.DeleteOnePassSamlToken();
                        if (generalResponse.ServiceStatus.StatusCode != 0)
                        {
                            CheckTokenErrors(generalResponse.ServiceStatus);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Resets the session when a new OnePass user signs in.
        /// </summary>
        internal void ResetOnePassUser()
        {
            string tempUser = _config.OnePassUserName;
            string tempPass = _config.OnePassPassword;

            // Compares the credentials from construction or the last reset with the current
            // settings. On a change, the snapshot is updated first, then any held session with a
            // token is deleted and the service manager disposed; without a token, only the
            // snapshot changes.
            if (_opUser != tempUser || _opPassword != tempPass)
            {
                try
                {
                    _opUser = tempUser;
                    _opPassword = tempPass;

                    Session currentSession = _serviceManager.GetSession;

                    if (currentSession != null)
                    {
                        if (!String.IsNullOrEmpty(currentSession.SamlToken))
                        {
                            currentSession.DeleteSession();
                            _serviceManager.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    string errMsg = ex.Message;
                    errMsg = ex.Message;
                    LogError(errMsg);
                }
            }
        }

        /// <summary>
        /// Builds the error from the product id and status. When it names a redirect page, the URL
        /// is opened with the system's default handler and failures to open it are ignored; the
        /// error is then logged and always thrown.
        /// </summary>
        private void CheckOnepassErrorsWithProductId(string productId, ResponseStatus status)
        {
            ResponseError responseErrors = new ResponseError(productId, status, ReqestType.Authenticate);
            if (responseErrors.RedirectPage != UIPage.NA)
            {
                try
                {
                    Process.Start(responseErrors.RedirectUrl);
                }
                catch (Exception) { }
            }
            LogError("Authenticate Error: " + responseErrors.Message);
            throw new Exception(responseErrors.Message);
        }

        private void CheckOnepassErrors(ResponseStatus status)
        {
            ResponseError responseErrors = new ResponseError(status, ReqestType.Authenticate);
            if (responseErrors.RedirectPage != UIPage.NA)
            {
                try
                {
                    Process.Start(responseErrors.RedirectUrl);
                }
                catch (Exception) { }
            }
            LogError("Authenticate Error: " + responseErrors.Message);
            // The message is prefixed with this.ToString(), which for this class, having no
            // override, is its full type name.
            throw new Exception(this.ToString() + ": " + responseErrors.Message);
        }

        /// <summary>
        /// Deauthentication errors are only logged, never thrown.
        /// </summary>
        private void CheckTokenErrors(ResponseStatus status)
        {
            ResponseError responseErrors = new ResponseError(status, ReqestType.Deauthenticate);
            LogError("Disconnect Error: " + responseErrors.Message);
        }

        /// <summary>
        /// Logs content errors without throwing.
        /// </summary>
        private void CheckContentErrors(ResponseStatus status)
        {
            ResponseError responseErrors = new ResponseError(status, ReqestType.Content);
            LogError("Content Error: " + responseErrors.Message);
        }

        /// <summary>
        /// Handle's errors when user information is downloading.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static DialogResult HandleError(string message)
        {
            // Modal Yes/No prompt that blocks the calling thread until answered; both download
            // loops treat Yes as stop.
            return MessageBox.Show("Error during Refresh Content:\n" + message + ".\n\nDo you want to exit Refresh Content?", "Refresh Content", MessageBoxButtons.YesNo);
        }

        /// <summary>
        /// Logs Errors to Windows Event Log.
        /// </summary>
        /// <param name="message"></param>
        public static void LogError(string message)
        {
            // Writes an error entry to the Windows event log under a fixed source and custom log.
            // Creating a missing source needs administrative rights; that failure, or any other,
            // is ignored, so logging never throws.
            string sSource = @"DraftingAssistant";
            string sLog = @"Minerex West";
            string sEvent = message;

            try
            {
                // Create the source, if it does not already exist.
                if (!EventLog.SourceExists(sSource))
                {
                    EventLog.CreateEventSource(sSource, sLog);
                }

                // Write an error entry to the event log.
                EventLog.WriteEntry(sSource, sEvent, EventLogEntryType.Error, 234);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Gets document from service or filesystem.
        /// </summary>
        /// <param name="docGuid"></param>
        /// <returns></returns>
        private Stream GetFileZipFromService(string docGuid)
        {
            Stream fileBuffer = null;

            // Chooses the endpoint by environment like the other requests. A null stream from the
            // manager is returned unchanged for callers to test.
            if (!_environment.Contains("Direct"))
            {
                fileBuffer = _serviceManager.GetDocument(docGuid);
            }
            else
            {
                fileBuffer = _serviceManager.GetDocumentDirect(docGuid);
            }

            return fileBuffer;
        }

        /// <summary>
        /// Gets document from service or filesystem.
        /// </summary>
        /// <param name="docGuid"></param>
        /// <returns></returns>
        private Stream GetFileZipFromService(List<string> docGuids)
        {
            Stream fileBuffer = null;

            if (!_environment.Contains("Direct"))
            {
                fileBuffer = _serviceManager.GetDocuments(docGuids);
            }
            else
            {
                fileBuffer = _serviceManager.GetDocumentsDirect(docGuids);
            }

            return fileBuffer;
        }

        /// <summary>
        /// Gets the installed jurisdictions.
        /// </summary>
        /// <returns></returns>
        private Dictionary<String, Jurisdiction> PopulateInstalledList()
        {
            // Keyed by jurisdiction name, which must match the strings from the configured state
            // list exactly for dated requests to be used.
            Dictionary<string, Jurisdiction> installedList = new Dictionary<string, Jurisdiction>();
            List<Jurisdiction> lawList = UpdateImplementer.GetJurisdictions();

            foreach (Jurisdiction juris in lawList)
            {
                installedList.Add(juris.JurisdictionName, juris);
            }
            return installedList;
        }
    }
}
