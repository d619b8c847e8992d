/*
 * Wraps the drafting service's remote calls behind one object. Each public method builds a request
 * object, serializes it with ToJsonString and passes the JSON to the matching
 * DraftingServiceRequest method. It then either parses the returned JSON into a typed response or
 * hands back the raw string or stream. Two sessions are kept, one for drafting content calls and
 * one for one-pass calls. Each is created only by a successful token request, passed to later
 * calls as it stands, renewed on expiry before many of them, and torn down in Dispose. The public
 * _useTestResponses flag makes most methods swallow transport exceptions, and in many of them
 * replace the reply with fixed JSON so the flow can run without the service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Minerex.West.DataAccess;
using Minerex.West.Drafting.ServiceIntegration.Interfaces;
using Minerex.West.DraftingAssistant.Utilities.Interfaces;
using Minerex.West.Welvolia.Configuration;
using Minerex.West.Welvolia.Communication;
namespace Minerex.West.Drafting.ServiceIntegration
{
    /// <summary>
    /// Dispose an instance so that any active session has its token deleted on the service side.
    /// One instance holds one transport and at most one session of each kind. Each session is
    /// replaced whenever a new token request for it returns status code 0.
    /// </summary>
    public class ServiceManager : IServiceManager, IDisposable
    {

        /// <summary>
        /// Transport shared by every call. It is built once in the constructor and never replaced,
        /// so all calls use the configuration given at construction.
        /// </summary>
        private DraftingServiceRequest _request;

        /// <summary>
        /// Drafting session, null until CreateSamlToken gets status code 0. Content, document and
        /// topic calls pass it to the transport as it stands, even while it is still null.
        /// </summary>
        private Session _session;

        /// <summary>
        /// One-pass session, tagged with ProductId "ONE". It stays null until
        /// CreateOnePassSamlToken gets status code 0, and the one-pass update, delete, product and
        /// profile calls then use it.
        /// </summary>
        private Session _onePassSession;

        /// <summary>
        /// Public switch read by every guarded call. When true, transport exceptions inside the try
        /// blocks are swallowed, and many methods parse fixed JSON instead of the real reply.
        /// Nothing in this class resets it; TestMethod sets it to true and leaves it so.
        /// </summary>
        public bool _useTestResponses;

        /// <summary>
        /// Exposes the shared transport so callers can reach it directly. Calls made through it
        /// bypass the expiry refresh and test-mode handling done here.
        /// </summary>
        public DraftingServiceRequest DraftingRequest
        {
            get
            {
                return _request;
            }
        }

        /// <summary>
        /// Builds the default configuration objects and chains to the injecting constructor, so
        /// both paths end with the same transport setup.
        /// </summary>
        public ServiceManager()
            : this(new DraftingAssistant.Utilities.Config(), new WsfConfig())
        {
        }

        /// <summary>
        /// Takes both configurations so a host can supply its own. Both sessions stay null until a
        /// token is created.
        /// </summary>
        public ServiceManager(IConfig config, IWsfConfig wsfConfig)
        {
            _request = new DraftingServiceRequest(config, wsfConfig);
        }

        /// <summary>
        /// Tears down both sessions in a fixed order: first the service-side token delete, which
        /// reads the session, then the local DeleteSession. DeleteSession is called here whatever
        /// status the token delete returned. Each session has its own try block, so a failure on
        /// the drafting side still lets the one-pass side be cleaned up, and no exception leaves
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Only an existing, active session is torn down; a null or inactive one is skipped
                // without any service call.
                if ((_session != null) && (_session.IsActive()))
                {
                    // Delete SAML Token
                    this.DeleteSamlToken();

                    // Delete Session
                    _session.DeleteSession();
                }
            }
            catch (Exception)
            {
            }

            // Runs even if the drafting teardown above threw, because that exception was caught
            // and dropped.
            try
            {
                if ((_onePassSession != null) && (_onePassSession.IsActive()))
                {
                    // Delete SAML Token
                    this.DeleteOnePassSamlToken();

                    // Delete Session
                    _onePassSession.DeleteSession();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the current drafting session reference, which is null before a successful
        /// CreateSamlToken.
        /// </summary>
        public Session GetSession
        {
            get { return _session; }
        }

        public Session GetOnePassSession
        {
            get { return _onePassSession; }
        }

        /// <summary>
        /// Treats a missing session the same as an expired one, so true means a token must be
        /// created or renewed before session-based calls. Example: before CreateSamlToken it
        /// returns true because _session is null.
        /// </summary>
        public bool CheckSessionExpired()
        {
            if ((_session == null) || _session.IsExpired() == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same rule for the one-pass session: a null session or an expired one both give true.
        /// </summary>
        public bool CheckOnePassSessionExpired()
        {
            if ((_onePassSession == null) || _onePassSession.IsExpired() == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called at the start of most session-based methods. Unlike CheckSessionExpired, it does
        /// nothing for a null session, so it never creates a first session. Only an existing,
        /// expired session is renewed, through UpdateSamlToken. That method's transport exceptions
        /// reach the caller here unless test mode is on.
        /// </summary>
        public void RefreshSessionIfExpired()
        {
            // Refresh Session if expired
            if ((_session != null) && _session.IsExpired())
            {
                UpdateSamlToken();
            }
        }

        /// <summary>
        /// One-pass counterpart: renews an existing, expired one-pass session via
        /// UpdateOnePassSamlToken and does nothing when no session exists, which keeps that
        /// method's non-null precondition.
        /// </summary>
        public void RefreshOnePassSessionIfExpired()
        {
            // Refresh Session if expired
            if ((_onePassSession != null) && _onePassSession.IsExpired())
            {
                UpdateOnePassSamlToken();
            }
        }

        /// <summary>
        /// Validates a registration key for a machine and a product list through the transport's
        /// GetLicense operation. In test mode the reply is always replaced by a fixed success with
        /// ValidRegistrationKey true and StartTime set to now, even when the real call succeeded.
        /// Otherwise the real JSON is parsed.
        /// </summary>
        public ResponseLicense GetLicense(string registrationKey, string machineID, string machineName, string productNames)
        {
            // Build JSON Request
            RequestLicense jsonLicenseReq = new RequestLicense(registrationKey, machineID, machineName, productNames);

            // Request License Validation
            String jsonString = "";
            // Pattern shared by the guarded methods. In normal mode a transport failure is
            // rethrown with throw;, keeping its original stack. In test mode it is swallowed,
            // leaving jsonString as the empty string it started with.
            try
            {
                jsonString = _request.GetLicense(jsonLicenseReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert From JSON Response
            ResponseLicense jsonLicenseResponse = new ResponseLicense();

            // Both branches parse with the same call and only the source string differs, so the
            // fixed JSON must match the shape ResponseLicense expects. Its StartTime comes from
            // the ToJsonString extension applied to DateTime.Now.
            if (_useTestResponses)
            {
                jsonString = "{\"Header\":{\"AuthenticationToken\":null,\"ProductIdentifier\":\"DRAFT\",\"SessionToken\":null,\"Version\":null,\"UserHostIpAddress\":\"203.0.113.10\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":" + DateTime.Now.ToJsonString<DateTime>() + ",\"StatusCode\":0,\"StatusDescription\":\"Success\"}, \"ValidRegistrationKey\": true}";

                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }
            else
            {
                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }

            return jsonLicenseResponse;
        }

        /// <summary>
        /// Registers a key against a user name and password via the transport's GetRegistration and
        /// parses the reply into ResponseLicense, as GetLicense does. The test-mode reply has
        /// status 0 but, unlike the license reply, no ValidRegistrationKey field.
        /// </summary>
        public ResponseLicense GetRegistration(string username, string password, string registrationKey)
        {
            // Build JSON Request
            RequestRegistration jsonWELVOLIARegistrationReq = new RequestRegistration(username, password, registrationKey);

            // Request Registration
            String jsonString = "";
            try
            {
                jsonString = _request.GetRegistration(jsonWELVOLIARegistrationReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert From JSON Response
            ResponseLicense jsonLicenseResponse = new ResponseLicense();

            if (_useTestResponses)
            {
                jsonString = "{\"Header\":{\"AuthenticationToken\":null,\"ProductIdentifier\":\"DRAFT\",\"SessionToken\":null,\"Version\":null,\"UserHostIpAddress\":\"203.0.113.10\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":" + DateTime.Now.ToJsonString<DateTime>() + ",\"StatusCode\":0,\"StatusDescription\":\"Success\"}}";
                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }
            else
            {
                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }

            return jsonLicenseResponse;
        }

        /// <summary>
        /// Same flow as GetLicense, but it builds a RequestValidation, calls the transport's
        /// GetValidation and parses into ResponseValidation. Test mode substitutes a bare status-0
        /// reply.
        /// </summary>
        public ResponseValidation GetValidation(string registrationKey, string machineID, string machineName, string productNames)
        {
            // Build JSON Request
            RequestValidation jsonLicenseReq = new RequestValidation(registrationKey, machineID, machineName, productNames);

            // Request License Validation
            String jsonString = "";
            try
            {
                jsonString = _request.GetValidation(jsonLicenseReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert From JSON Response
            ResponseValidation jsonLicenseResponse = new ResponseValidation();

            if (_useTestResponses)
            {
                jsonString = "{\"Header\":{\"AuthenticationToken\":null,\"ProductIdentifier\":\"DRAFT\",\"SessionToken\":null,\"Version\":null,\"UserHostIpAddress\":\"203.0.113.10\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":" + DateTime.Now.ToJsonString<DateTime>() + ",\"StatusCode\":0,\"StatusDescription\":\"Success\"}}";

                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }
            else
            {
                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }

            return jsonLicenseResponse;
        }

        /// <summary>
        /// Requests a one-pass token. Only when the reply's status code is 0 does it replace
        /// _onePassSession with a new Session built from the header AuthenticationToken and the
        /// reply Identifier; any other status leaves the previous session in place. There is no
        /// fixed reply here, so a failed call in test mode leaves the empty string to be parsed.
        /// </summary>
        public ResponseOnepass CreateOnePassSamlToken(string username, string password)
        {
            // Build JSON Request
            RequestOnePass2 jsonOnepassReq = new RequestOnePass2(username, password, 2);
            // Header product is set to "ONE" and the numeric argument is 2, where the
            // transfer-token builders pass 3. Both are set before the request is serialized below.
            jsonOnepassReq.Header.ProductIdentifier = "ONE";

            // Get SAML Token
            string jsonString = "";
            try
            {
                jsonString = _request.CreateOnePassToken(jsonOnepassReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert JSON Response
            ResponseOnepass jsonResponse = new ResponseOnepass();
            jsonResponse = jsonResponse.ToJsonObjectFromString(jsonString);

            // Build Session
            if (jsonResponse.ServiceStatus.StatusCode == 0)
            {
                // The new session is tagged with ProductId "ONE" right after creation, matching
                // the request header.
                _onePassSession = new Session(jsonResponse.Header.AuthenticationToken, jsonResponse.Identifier);
                _onePassSession.ProductId = "ONE";
            }

            return jsonResponse;
        }

        /// <summary>
        /// Renews the one-pass token by handing the current session to the transport. It then calls
        /// UpdateSession(null) on that session whatever status the reply carried. It needs an
        /// existing one-pass session: with none, that final call throws NullReferenceException.
        /// </summary>
        public ResponseOnepass UpdateOnePassSamlToken()
        {
            // Update SAML Token
            string jsonSamlUpdateString = "";
            try
            {
                jsonSamlUpdateString = _request.UpdateOnePassSamlToken(_onePassSession);
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Parse JSON Response
            ResponseOnepass jsonSamlUpdateResponse = new ResponseOnepass();
            // No fixed reply exists here. The parsed response is only returned for the caller to
            // inspect; the session update below does not read it.
            jsonSamlUpdateResponse = jsonSamlUpdateResponse.ToJsonObjectFromString(jsonSamlUpdateString);

            // Update Session
            _onePassSession.UpdateSession(null);

            // Return Result
            return jsonSamlUpdateResponse;
        }

        /// <summary>
        /// Deletes the one-pass token on the service and drops the local session only when the
        /// reply status is 0. Dispose calls this for an active session and then calls DeleteSession
        /// itself regardless of the result.
        /// </summary>
        public ResponseGeneral DeleteOnePassSamlToken()
        {
            // Delete SAML Token
            string jsonSamlDeleteString = "";
            try
            {
                jsonSamlDeleteString = _request.DeleteOnePassSamlToken(_onePassSession);
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Parse JSON Response
            ResponseGeneral jsonSamlDeleteResponse = new ResponseGeneral();
            jsonSamlDeleteResponse = jsonSamlDeleteResponse.ToJsonObjectFromString(jsonSamlDeleteString);

            // Delete Session
            if (jsonSamlDeleteResponse.ServiceStatus.StatusCode == 0)
            {
                _onePassSession.DeleteSession();
            }

            // Return Result
            return jsonSamlDeleteResponse;
        }

        /// <summary>
        /// Fetches a transfer token for the one-pass product. It builds the request like
        /// CreateOnePassSamlToken but with 3, and uses the same CreateOnePassToken transport call.
        /// It never touches _onePassSession, whatever the status.
        /// </summary>
        public ResponseOnepass GetOnePassTransferToken(string username, string password)
        {
            // Build JSON Request
            RequestOnePass2 jsonOnepassReq = new RequestOnePass2(username, password, 3);
            jsonOnepassReq.Header.ProductIdentifier = "ONE";

            string jsonString = "";
            try
            {
                jsonString = _request.CreateOnePassToken(jsonOnepassReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert JSON Response
            ResponseOnepass jsonResponse = new ResponseOnepass();
            jsonResponse = jsonResponse.ToJsonObjectFromString(jsonString);

            return jsonResponse;
        }

        /// <summary>
        /// Renews an expired one-pass session, then returns the product list as raw JSON without
        /// parsing it. In test mode a failed call returns the empty string.
        /// </summary>
        public string GetOnePassProducts()
        {
            // Refresh session if expired
            this.RefreshOnePassSessionIfExpired();

            string jsonString = "";
            try
            {
                jsonString = _request.GetOnePassProducts(_onePassSession);
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            return jsonString;
        }

        /// <summary>
        /// Same shape as GetOnePassProducts but for the profile: the raw JSON string, or empty if a
        /// test-mode call failed.
        /// </summary>
        public string GetOnePassProfile()
        {
            // Refresh session if expired
            this.RefreshOnePassSessionIfExpired();

            string jsonString = "";
            try
            {
                jsonString = _request.GetOnePassProfile(_onePassSession);
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            return jsonString;
        }

        /// <summary>
        /// Sends the caller's identifier together with the one-pass session and returns the raw
        /// JSON reply unparsed, after the usual expiry refresh.
        /// </summary>
        public string GetOnePassProductsFromProfile(string identifier)
        {
            // Refresh session if expired
            this.RefreshOnePassSessionIfExpired();

            string jsonString = "";
            try
            {
                jsonString = _request.GetOnePassProductsFromProfile(_onePassSession, identifier);
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            return jsonString;
        }

        /// <summary>
        /// Creates the drafting session. It sends a RequestOnePass built from the credentials and,
        /// on status 0, replaces _session with one built from the header AuthenticationToken and
        /// the reply Identifier. The test-mode reply has status 0, a null AuthenticationToken and
        /// an Identifier, so a session is still created and the later session calls in TestMethod
        /// can run.
        /// </summary>
        public ResponseOnepass CreateSamlToken(string username, string password)
        {
            // Build JSON Request
            RequestOnePass jsonOnepassReq = new RequestOnePass(username, password);

            // Get SAML Token
            String jsonString = "";
            try
            {
                jsonString = _request.CreateSamlToken(jsonOnepassReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert JSON Response
            ResponseOnepass jsonResponse = new ResponseOnepass();

            if (_useTestResponses)
            {
                jsonString = "{\"Header\":{\"AuthenticationToken\":null,\"ProductIdentifier\":\"DRAFT\",\"SessionToken\":null,\"Version\":null,\"UserHostIpAddress\":\"203.0.113.10\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":" + DateTime.Now.ToJsonString<DateTime>() + ",\"StatusCode\":0,\"StatusDescription\":\"Success\"}, \"Identifier\": \"Token123\"}";
                jsonResponse = jsonResponse.ToJsonObjectFromString(jsonString);
            }
            else
            {
                jsonResponse = jsonResponse.ToJsonObjectFromString(jsonString);
            }

            // Build Session
            if (jsonResponse.ServiceStatus.StatusCode == 0)
            {
                _session = new Session(jsonResponse.Header.AuthenticationToken, jsonResponse.Identifier);
            }

            return jsonResponse;
        }

        /// <summary>
        /// Renews the drafting token with the current session and calls UpdateSession(null) on it
        /// regardless of status. Like its one-pass twin, it needs a non-null _session, or the final
        /// call throws NullReferenceException. Test mode substitutes a status-0 reply with a
        /// different Identifier, which is only returned and is not stored in the session.
        /// </summary>
        public ResponseOnepass UpdateSamlToken()
        {
            // Update SAML Token
            String jsonSamlUpdateString = "";
            try
            {
                jsonSamlUpdateString = _request.UpdateSamlToken(_session);
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Parse JSON Response
            ResponseOnepass jsonSamlUpdateResponse = new ResponseOnepass();

            if (_useTestResponses)
            {
                jsonSamlUpdateString = "{\"Header\":{\"AuthenticationToken\":null,\"ProductIdentifier\":\"DRAFT\",\"SessionToken\":null,\"Version\":null,\"UserHostIpAddress\":\"203.0.113.10\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":" + DateTime.Now.ToJsonString<DateTime>() + ",\"StatusCode\":0,\"StatusDescription\":\"Success\"}, \"Identifier\": \"Token456\"}";
                jsonSamlUpdateResponse = jsonSamlUpdateResponse.ToJsonObjectFromString(jsonSamlUpdateString);
            }
            else
            {
                jsonSamlUpdateResponse = jsonSamlUpdateResponse.ToJsonObjectFromString(jsonSamlUpdateString);
            }

            // Update Session
            _session.UpdateSession(null);

            // Return Result
            return jsonSamlUpdateResponse;
        }

        /// <summary>
        /// Deletes the drafting token on the service; only a reply with status 0 removes the local
        /// session. Test mode always substitutes status 0, so in that mode the session is always
        /// dropped here.
        /// </summary>
        public ResponseGeneral DeleteSamlToken()
        {
            // Delete SAML Token
            String jsonSamlDeleteString = "";
            try
            {
                jsonSamlDeleteString = _request.DeleteSamlToken(_session);
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Parse JSON Response
            ResponseGeneral jsonSamlDeleteResponse = new ResponseGeneral();

            if (_useTestResponses)
            {
                jsonSamlDeleteString = "{\"Header\":{\"AuthenticationToken\":null,\"ProductIdentifier\":\"DRAFT\",\"SessionToken\":null,\"Version\":null,\"UserHostIpAddress\":\"203.0.113.10\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":" + DateTime.Now.ToJsonString<DateTime>() + ",\"StatusCode\":0,\"StatusDescription\":\"Success\"}}";
                jsonSamlDeleteResponse = jsonSamlDeleteResponse.ToJsonObjectFromString(jsonSamlDeleteString);
            }
            else
            {
                jsonSamlDeleteResponse = jsonSamlDeleteResponse.ToJsonObjectFromString(jsonSamlDeleteString);
            }

            // Delete Session
            if (jsonSamlDeleteResponse.ServiceStatus.StatusCode == 0)
            {
                _session.DeleteSession();
            }

            // Return Result
            return jsonSamlDeleteResponse;
        }

        /// <summary>
        /// Requests a transfer token through the transport's GetTransferToken, using a
        /// RequestOnePass2 built with 3 and the header product left as that constructor sets it.
        /// The reply is parsed and returned, and no session field changes.
        /// </summary>
        public ResponseOnepass GetTransferToken(string username, string password)
        {
            // Build JSON Request
            RequestOnePass2 jsonOnepassReq = new RequestOnePass2(username, password, 3);

            String jsonString = "";
            try
            {
                jsonString = _request.GetTransferToken(jsonOnepassReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert JSON Response
            ResponseOnepass jsonResponse = new ResponseOnepass();
            jsonResponse = jsonResponse.ToJsonObjectFromString(jsonString);

            return jsonResponse;
        }

        /// <summary>
        /// Identical to GetTransferToken except that the header product comes from productId, set
        /// before serialization.
        /// </summary>
        public ResponseOnepass GetProductTransferToken(string productId ,string username, string password)
        {
            // Build JSON Request
            RequestOnePass2 jsonOnepassReq = new RequestOnePass2(username, password, 3);
            jsonOnepassReq.Header.ProductIdentifier = productId;


            String jsonString = "";
            try
            {
                jsonString = _request.GetTransferToken(jsonOnepassReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert JSON Response
            ResponseOnepass jsonResponse = new ResponseOnepass();
            jsonResponse = jsonResponse.ToJsonObjectFromString(jsonString);

            return jsonResponse;
        }

        /// <summary>
        /// Renews an expired drafting session, then asks for the jurisdiction list with it. The
        /// test-mode reply lists three jurisdictions and uses a fixed StartTime string, unlike the
        /// other fixed replies, which stamp the current time.
        /// </summary>
        public ResponseJurisdictions GetJurisdictions()
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            // Request Jurisdictions
            String jsonGetJurisString = "";
            try
            {
                jsonGetJurisString = _request.GetJurisdictions(_session);

            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert From JSON Response
            ResponseJurisdictions jsonGetJurisResponse = new ResponseJurisdictions();

            if (_useTestResponses)
            {
                jsonGetJurisString = "{\"Header\":{\"ProductIdentifier\":\"DRAFT\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":\"/Date(2010-01-31 19:00:00)/\",\"StatusCode\":0,\"StatusDescription\":\"Success\"}, \"Jurisdictions\": [\"CA\", \"GA\", \"NY\"]}";
                jsonGetJurisResponse = jsonGetJurisResponse.ToJsonObjectFromString(jsonGetJurisString);
            }
            else
            {
                jsonGetJurisResponse = jsonGetJurisResponse.ToJsonObjectFromString(jsonGetJurisString);
            }

            return jsonGetJurisResponse;
        }

        /// <summary>
        /// Serializes the caller's jurisdiction list into a RequestUpdatePackage and sends it with
        /// the drafting session, after the usual expiry refresh.
        /// </summary>
        public ResponseUpdates GetUpdates(List<Jurisdiction> jurList)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            String jsonUpdateReqString = null;
            RequestUpdatePackage jsonUpdateReq = new RequestUpdatePackage(jurList);
            jsonUpdateReqString = jsonUpdateReq.ToJsonString();

            string jsonGetUpdString = "";
            try
            {
                jsonGetUpdString = _request.GetUpdates(jsonUpdateReqString, _session);
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert from JSON Response
            ResponseUpdates jsonGetUpdResponse = new ResponseUpdates();

            // The condition is inverted compared with the other methods: only normal mode parses.
            // Test mode returns the newly constructed ResponseUpdates unchanged, with whatever its
            // constructor sets.
            if (!_useTestResponses)
            {
                jsonGetUpdResponse = jsonGetUpdResponse.ToJsonObjectFromString(jsonGetUpdString);
            }

            return jsonGetUpdResponse;
        }

        /// <summary>
        /// Downloads a content package as a stream that the caller owns and must close. A dateTime
        /// of DateTime.MinValue selects a full RequestPackage for the jurisdiction; any other value
        /// builds a RequestUpdatePackage carrying that date. Example: TestMethod passes MinValue
        /// first, then DateTime.Now for the dated form.
        /// </summary>
        public Stream GetPackage(string localeJur, DateTime dateTime)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            String jsonUpdatesString = null;
            RequestPackage jsonPackageReq;
            // default(DateTime) equals DateTime.MinValue, so an unset date also selects the full
            // package.
            if (dateTime == DateTime.MinValue)
            {
                jsonPackageReq = new RequestPackage(localeJur);
                jsonUpdatesString = jsonPackageReq.ToJsonString();
            }
            else
            {
                var jsonUpdateReq = new RequestUpdatePackage(localeJur, dateTime);
                jsonUpdatesString = jsonUpdateReq.ToJsonString();
            }

            Stream jsonUpdatesStream = null;
            try
            {
                jsonUpdatesStream = _request.GetPackage(jsonUpdatesString, _session);

            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // In test mode the stream is replaced by a FileStream opened on a fixed local zip
            // path. FileMode.Open throws FileNotFoundException when that file is absent, and
            // nothing here catches it.
            if (_useTestResponses)
            {
                // TEST ONLY
                jsonUpdatesStream = new FileStream(@"C:\NY.zip", FileMode.Open);
            }
            return jsonUpdatesStream;



        }

        /// <summary>
        /// This and the following metadata, document and topic methods have no try block. Transport
        /// exceptions therefore reach the caller even in test mode, and there is no fixed reply.
        /// The transport's stream is returned for the caller to read and close.
        /// </summary>
        public System.IO.Stream GetAllMetadata()
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            System.IO.Stream jsonMedataStream = null;
            jsonMedataStream = _request.GetAllMetadata(_session);

            return jsonMedataStream;



        }


        /// <summary>
        /// Serializes the caller's RequestMetadata and sends it with the drafting session,
        /// returning the stream unparsed.
        /// </summary>
        public System.IO.Stream GetJurisdictionalMetadata(RequestMetadata jurisdiction)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            string json = jurisdiction.ToJsonString();
            System.IO.Stream jsonMedataStream = null;
            jsonMedataStream = _request.GetJurisdictionalMetadata(json, _session);

            return jsonMedataStream;
        }


        /// <summary>
        /// Builds a RequestDocuments for one GUID and calls the transport's GetDocuments operation,
        /// the same one the list form uses.
        /// </summary>
        public System.IO.Stream GetDocument(string docGuid)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            Stream stream = null;

            // Create documents request
            var requestDocument = new RequestDocuments(docGuid);

            // Convert request to JSON
            var json = requestDocument.ToJsonString();

            // Call GetDocument service operation
            stream = _request.GetDocuments(json, _session);

            return stream;
        }

        /// <summary>
        /// List form of GetDocument; the only difference is which RequestDocuments constructor is
        /// used.
        /// </summary>
        public System.IO.Stream GetDocuments(List<string> docGuids)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            Stream stream = null;

            // Create documents request
            var requestDocuments = new RequestDocuments(docGuids);

            // Convert request to JSON
            var json = requestDocuments.ToJsonString();

            // Call GetDocument service operation
            stream = _request.GetDocuments(json, _session);

            return stream;
        }

        /// <summary>
        /// Serializes the topic request and returns the transport's stream unparsed, after renewing
        /// an expired drafting session.
        /// </summary>
        public System.IO.Stream GetTopics(RequestTopics requestInfo)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            var json = requestInfo.ToJsonString();
            System.IO.Stream jsonMedataStream = null;
            jsonMedataStream = _request.GetTopics(json, _session);

            return jsonMedataStream;
        }

        /// <summary>
        /// Same flow as GetTopics for topic metadata, through the transport's GetTopicMetadata.
        /// </summary>
        public System.IO.Stream GetTopicMetadata(RequestTopicMetadata requestInfo)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            var json = requestInfo.ToJsonString();
            System.IO.Stream jsonMedataStream = null;
            jsonMedataStream = _request.GetTopicMetadata(json, _session);

            return jsonMedataStream;
        }





        /// <summary>
        /// Direct counterpart of GetLicense: the same request and test-mode reply, sent through the
        /// transport's GetLicenseDirect without any session.
        /// </summary>
        public ResponseLicense GetLicenseDirect(string registrationKey, string machineID, string machineName, string productNames)
        {
            // Build JSON Request
            RequestLicense jsonLicenseReq = new RequestLicense(registrationKey, machineID, machineName, productNames);

            // Request License Validation
            String jsonString = "";
            try
            {
                jsonString = _request.GetLicenseDirect(jsonLicenseReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert From JSON Response
            ResponseLicense jsonLicenseResponse = new ResponseLicense();

            if (_useTestResponses)
            {
                jsonString = "{\"Header\":{\"AuthenticationToken\":null,\"ProductIdentifier\":\"DRAFT\",\"SessionToken\":null,\"Version\":null,\"UserHostIpAddress\":\"203.0.113.10\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":" + DateTime.Now.ToJsonString<DateTime>() + ",\"StatusCode\":0,\"StatusDescription\":\"Success\"}, \"ValidRegistrationKey\": true}";

                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }
            else
            {
                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }

            return jsonLicenseResponse;
        }

        /// <summary>
        /// The direct registration request carries key, user name, machine ID and machine name,
        /// with no password. The reply is parsed into ResponseLicense, and test mode substitutes a
        /// bare status-0 reply.
        /// </summary>
        public ResponseLicense GetRegistrationDirect(string registrationKey, string username, string machineID, string machineName)
        {
            // Build JSON Request
            RequestRegistrationDirect jsonWELVOLIARegistrationReq = new RequestRegistrationDirect(registrationKey, username, machineID, machineName);

            // Request Registration
            String jsonString = "";
            try
            {
                jsonString = _request.GetRegisrationDirect(jsonWELVOLIARegistrationReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert From JSON Response
            ResponseLicense jsonLicenseResponse = new ResponseLicense();

            if (_useTestResponses)
            {
                jsonString = "{\"Header\":{\"AuthenticationToken\":null,\"ProductIdentifier\":\"DRAFT\",\"SessionToken\":null,\"Version\":null,\"UserHostIpAddress\":\"203.0.113.10\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":" + DateTime.Now.ToJsonString<DateTime>() + ",\"StatusCode\":0,\"StatusDescription\":\"Success\"}}";

                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }
            else
            {
                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }

            return jsonLicenseResponse;
        }

        /// <summary>
        /// Direct counterpart of GetValidation; identical except for the transport call it makes.
        /// </summary>
        public ResponseValidation GetValidationDirect(string registrationKey, string machineID, string machineName, string productNames)
        {
            // Build JSON Request
            RequestValidation jsonLicenseReq = new RequestValidation(registrationKey, machineID, machineName, productNames);

            // Request License Validation
            String jsonString = "";
            try
            {
                jsonString = _request.GetValidationDirect(jsonLicenseReq.ToJsonString());
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert From JSON Response
            ResponseValidation jsonLicenseResponse = new ResponseValidation();

            if (_useTestResponses)
            {
                jsonString = "{\"Header\":{\"AuthenticationToken\":null,\"ProductIdentifier\":\"DRAFT\",\"SessionToken\":null,\"Version\":null,\"UserHostIpAddress\":\"203.0.113.10\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":" + DateTime.Now.ToJsonString<DateTime>() + ",\"StatusCode\":0,\"StatusDescription\":\"Success\"}}";

                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);

            }
            else
            {
                jsonLicenseResponse = jsonLicenseResponse.ToJsonObjectFromString(jsonString);
            }


            return jsonLicenseResponse;
        }

        /// <summary>
        /// Takes credentials explicitly instead of using _session, so no refresh runs first. The
        /// test-mode reply is the same three-jurisdiction list as GetJurisdictions.
        /// </summary>
        public ResponseJurisdictions GetJurisdictionsDirect(string prismUsername, string prismPassword)
        {

            // Request Jurisdictions
            String jsonString = "";
            try
            {
                jsonString = _request.GetJurisdictionsDirect(prismUsername, prismPassword);

            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert From JSON Response
            ResponseJurisdictions jsonGetJurisResponse = new ResponseJurisdictions();

            if (_useTestResponses)
            {
                jsonString = "{\"Header\":{\"ProductIdentifier\":\"DRAFT\"},\"ServiceStatus\":{\"ElapsedTime\":60,\"StartTime\":\"/Date(2010-01-31 19:00:00)/\",\"StatusCode\":0,\"StatusDescription\":\"Success\"}, \"Jurisdictions\": [\"CA\", \"GA\", \"NY\"]}";
                jsonGetJurisResponse = jsonGetJurisResponse.ToJsonObjectFromString(jsonString);
            }
            else
            {
                jsonGetJurisResponse = jsonGetJurisResponse.ToJsonObjectFromString(jsonString);
            }


            return jsonGetJurisResponse;
        }

        /// <summary>
        /// Direct counterpart of GetUpdates, sent without a session. Test mode likewise returns a
        /// newly built, unparsed ResponseUpdates.
        /// </summary>
        public ResponseUpdates GetUpdatesDirect(List<Jurisdiction> jurList)
        {

            String jsonUpdateReqString = null;
            RequestUpdatePackage jsonUpdateReq = new RequestUpdatePackage(jurList);
            jsonUpdateReqString = jsonUpdateReq.ToJsonString();

            string jsonGetUpdString = "";
            try
            {
                jsonGetUpdString = _request.GetUpdatesDirect(jsonUpdateReqString);
            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            // Convert from JSON Response
            ResponseUpdates jsonGetUpdResponse = new ResponseUpdates();

            if (!_useTestResponses)
            {
                jsonGetUpdResponse = jsonGetUpdResponse.ToJsonObjectFromString(jsonGetUpdString);
            }

            return jsonGetUpdResponse;
        }

        /// <summary>
        /// Uses the same request selection as GetPackage: MinValue gives the full package, any
        /// other date an update package. It is sent without a session and with no refresh, and test
        /// mode also swaps in the fixed local zip stream.
        /// </summary>
        public Stream GetPackageDirect(string localeJur, DateTime dateTime)
        {

            String jsonUpdatesString = null;
            RequestPackage jsonPackageReq;
            if (dateTime == DateTime.MinValue)
            {
                jsonPackageReq = new RequestPackage(localeJur);
                jsonUpdatesString = jsonPackageReq.ToJsonString();
            }
            else
            {
                var jsonUpdateReq = new RequestUpdatePackage(localeJur, dateTime);
                jsonUpdatesString = jsonUpdateReq.ToJsonString();
            }

            Stream jsonUpdatesStream = null;
            try
            {
                jsonUpdatesStream = _request.GetPackageDirect(jsonUpdatesString);

            }
            catch (Exception)
            {
                if (!_useTestResponses)
                {
                    throw;
                }
            }

            if (_useTestResponses)
            {
                // TEST ONLY
                jsonUpdatesStream = new FileStream(@"C:\NY.zip", FileMode.Open);
            }
            return jsonUpdatesStream;

        }

        /// <summary>
        /// Still renews an expired drafting session first, although the transport call takes no
        /// session argument. There is no try block, so failures propagate.
        /// </summary>
        public System.IO.Stream GetAllMetadataDirect()
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            System.IO.Stream jsonMedataStream = null;
            jsonMedataStream = _request.GetAllMetadataDirect();

            return jsonMedataStream;
        }


        /// <summary>
        /// Serializes the metadata request and sends it with no session argument, after the same
        /// refresh step.
        /// </summary>
        public System.IO.Stream GetJurisdictionalMetadataDirect(RequestMetadata jurisdiction)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            string json = jurisdiction.ToJsonString();
            System.IO.Stream jsonMedataStream = null;
            jsonMedataStream = _request.GetJurisdictionalMetadataDirect(json);

            return jsonMedataStream;
        }


        /// <summary>
        /// Single-document direct fetch. It renews an expired drafting session, then sends a
        /// one-GUID RequestDocuments to the transport's GetDocumentsDirect.
        /// </summary>
        public System.IO.Stream GetDocumentDirect(string docGuid)
        {			
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            Stream docStream = null;

            // Create documents request
            var requestDocument = new RequestDocuments(docGuid);
			
			// Both serialization and the transport call sit inside the try. Any exception from
			// either is thrown again to the caller, so test mode has no effect here.
			try
            {
				// Convert request to JSON
	            var json = requestDocument.ToJsonString();

            	// Call GetDocumentDirect
            	docStream = _request.GetDocumentsDirect(json);
			}
			catch (Exception ex)
			{
				throw ex;
			}

            return docStream;
			
        }

        /// <summary>
        /// List form of GetDocumentDirect, using the same transport operation with the list
        /// constructor of RequestDocuments.
        /// </summary>
        public System.IO.Stream GetDocumentsDirect(List<string> docGuids)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            Stream stream = null;

            // Create documents request
            var requestDocuments = new RequestDocuments(docGuids);

            // Convert request to JSON
            var json = requestDocuments.ToJsonString();

            // Call GetDocumentDirect
            stream = _request.GetDocumentsDirect(json);

            return stream;
        }

        /// <summary>
        /// Despite its name, this passes _session to the transport's GetTopicsDirect, so it sends
        /// the drafting session just as the non-direct calls do.
        /// </summary>
        public System.IO.Stream GetTopicsDirect(RequestTopics requestInfo)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            var json = requestInfo.ToJsonString();
            System.IO.Stream jsonMedataStream = null;
            jsonMedataStream = _request.GetTopicsDirect(json, _session);

            return jsonMedataStream;
        }

        /// <summary>
        /// Also passes _session to the transport, like GetTopicsDirect, after the usual refresh.
        /// </summary>
        public System.IO.Stream GetTopicMetadataDirect(RequestTopicMetadata requestInfo)
        {
            // Refresh session if expired
            this.RefreshSessionIfExpired();

            var json = requestInfo.ToJsonString();
            System.IO.Stream jsonMedataStream = null;
            jsonMedataStream = _request.GetTopicMetadataDirect(json, _session);

            return jsonMedataStream;
        }

        /// <summary>
        /// Manual run of the drafting flow that prints each result. The order matters: license,
        /// validation, token create, jurisdictions, full package, token update, dated package,
        /// token delete. CreateSamlToken must come before the session calls, and UpdateSamlToken
        /// and DeleteSamlToken need the session it creates. With fixed replies in place, the run
        /// needs the local zip file read by GetPackage.
        /// </summary>
        public void TestMethod()
        {
            // Stays true after this method ends, so later calls on this instance keep using fixed
            // replies and swallowing transport failures.
            _useTestResponses = true;

            // Get Stream from Update Response
            Stream jsonUpdatesStream = null;
            ResponseOnepass jsonSamlResponse = null;

            // Validate License Key
            Console.WriteLine("Start Validate License Key");
            ResponseLicense jsonLicenseResponse = this.GetLicense("1234", "dsfsdf", "1234", "Transactional,Litigation,Enterprise");
            Console.WriteLine(jsonLicenseResponse.ToJsonString());
            Console.WriteLine("End Validate License Key");
            Console.WriteLine("");

            // Drafting Registration
            Console.WriteLine("Start Drafting Registration");
            ResponseValidation jsonValidateResponse = this.GetValidation("1234", "a", "1234", "DALITIGATION:DATRANSACTIONAL");
            Console.WriteLine(jsonValidateResponse.ToJsonString());
            Console.WriteLine("End Drafting Registration");
            Console.WriteLine("");

            // SAML Token Create
            Console.WriteLine("Start SAML Token Create");
            jsonSamlResponse = this.CreateSamlToken("a", "b");
            Console.WriteLine(jsonSamlResponse.ToJsonString());
            Console.WriteLine("End SAML Token Create");
            Console.WriteLine("");

            // Jurisdiction Retrieval
            Console.WriteLine("Start Jurisdiction Retrieval");
            ResponseJurisdictions jsonJurisResponse = this.GetJurisdictions();
            Console.WriteLine(jsonJurisResponse.ToJsonString());
            Console.WriteLine("End Jurisdiction Retrieval");
            Console.WriteLine("");

            // Drafting Content Update
            Console.WriteLine("Start Drafting Content Update");
            jsonUpdatesStream = this.GetPackage("NY", DateTime.MinValue);
            // Length needs a seekable stream; in test mode this is the FileStream opened by
            // GetPackage, which is seekable.
            Console.WriteLine(jsonUpdatesStream.Length);
            // The caller owns the returned stream, so each package stream is closed here before
            // the next request.
            jsonUpdatesStream.Close();
            Console.WriteLine("End Drafting Content Update");
            Console.WriteLine("");

            // SAML Token Update
            Console.WriteLine("Start SAML Token Update");
            jsonSamlResponse = this.UpdateSamlToken();
            Console.WriteLine(jsonSamlResponse.ToJsonString());
            Console.WriteLine("End SAML Token Update");
            Console.WriteLine("");

            // Drafting Content Update
            Console.WriteLine("Start Drafting Content Update with Date");
            jsonUpdatesStream = this.GetPackage("NY", DateTime.Now);
            Console.WriteLine(jsonUpdatesStream.Length);
            jsonUpdatesStream.Close();
            Console.WriteLine("End Drafting Content Update with Date");
            Console.WriteLine("");

            // SAML Token Delete
            Console.WriteLine("Start SAML Token Delete");
            ResponseGeneral jsonSamlDelete = this.DeleteSamlToken();
            Console.WriteLine(jsonSamlDelete.ToJsonString());
            // DeleteSamlToken already removed the session on its fixed status 0; this calls
            // DeleteSession on the same session once more.
            this._session.DeleteSession();
            Console.WriteLine("End SAML Token Delete");
            Console.WriteLine("");
        }



        /// <summary>
        /// Runs the license, validation and registration operations, both the session-less and the
        /// direct variant of each. It uses a separate ServiceManager for the first direct license
        /// check and this instance for the rest. Whether this instance returns fixed replies
        /// depends on _useTestResponses at call time.
        /// </summary>
        public void LicenseTestMethod()
        {
            ResponseLicense jsonLicenseResponse;
            // The local host name from DNS becomes the machine name sent with the license
            // requests.
            string machineName = Dns.GetHostName();
            string machineID = "1234";
            string sreg = "<registration-key>";
            bool issuccess = false;
            string errorcode = "";

            // Validate Direct License Key
            Console.WriteLine("Start Validate Direct License Key");
            // A fresh instance with the default configuration and test mode off (the field
            // defaults to false). This first call therefore always reaches the service, and a
            // failure throws out of this method.
            ServiceManager sm = new ServiceManager();
            jsonLicenseResponse = sm.GetLicenseDirect(sreg, machineID, machineName, "Transactional,Litigation, Enterprise");
            // Success needs three checks in turn: the header product is "DRAFT", the returned
            // user's regKey equals the key sent, and that user's isValid is true. A failed check
            // only sets the message; nothing is thrown. Example: a reply carrying a different
            // regKey yields "The license is not valid".
            if (jsonLicenseResponse.Header.ProductIdentifier == "DRAFT")
            {
                if (jsonLicenseResponse.user.regKey == sreg)
                {
                    if (jsonLicenseResponse.user.isValid == true)
                    {
                        issuccess = true;
                        errorcode = "license validation is successfull";
                    }
                    else
                    {
                        errorcode = "The license is not valid";
                    }
                }
                else
                {
                    errorcode = "The license is not valid";
                }
            }
            else
            {
                errorcode = "license validation unsuccessfull";
            }
            // Only a failure message is printed. Success prints nothing extra before the response
            // JSON.
            if ((!issuccess))
            {
                Console.WriteLine(errorcode);
            }
            Console.WriteLine(jsonLicenseResponse.ToJsonString());
            Console.WriteLine("End Validate Direct License Key");
            Console.WriteLine("");

            // Validate License Key
            Console.WriteLine("Start Validate License Key");
            // From here on, calls run on this instance, pairing each operation with its direct
            // variant using the same key.
            ResponseLicense jsonLicenseResponse2 = this.GetLicense(sreg, machineID, machineName, "Transactional,Litigation,Enterprise");
            Console.WriteLine(jsonLicenseResponse2.ToJsonString());
            Console.WriteLine("End Validate License Key");
            Console.WriteLine("");

            // Drafting Validation
            Console.WriteLine("Start Drafting Validation");
            ResponseValidation jsonValidateResponse = this.GetValidation(sreg, "b", "1234", "DALITIGATION:DATRANSACTIONAL");
            Console.WriteLine(jsonValidateResponse.ToJsonString());
            Console.WriteLine("End Drafting Validation");
            Console.WriteLine("");

            // Drafting Validation - Direct
            Console.WriteLine("Start Drafting Validation - Direct");
            ResponseValidation jsonValidateResponseD = this.GetValidationDirect(sreg, "b", "1234", "DALITIGATION:DATRANSACTIONAL");
            Console.WriteLine(jsonValidateResponseD.ToJsonString());
            Console.WriteLine("End Drafting Validation - Direct");
            Console.WriteLine("");

            // Drafting Registration
            Console.WriteLine("Start Drafting Registration");
            ResponseLicense jsonWELVOLIARegistrationResponse = this.GetRegistration("test.user", "<password>", sreg);
            Console.WriteLine(jsonWELVOLIARegistrationResponse.ToJsonString());
            Console.WriteLine("End Drafting Registration");
            Console.WriteLine("");

            // Drafting Registration - Direct
            Console.WriteLine("Start Drafting Registration - Direct");
            ResponseLicense jsonWELVOLIARegistrationResponseD = this.GetRegistrationDirect(sreg, "test.user", "b", "1234");
            Console.WriteLine(jsonWELVOLIARegistrationResponseD.ToJsonString());
            Console.WriteLine("End Drafting Registration - Direct");
            Console.WriteLine("");
        }
    }

}
