/*
 * Provides the shared request machinery for the service clients. Public methods build citation or
 * paragraph XML and hand it to abstract call hooks, which subclasses implement by formatting URLs
 * and calling the MakeServiceCall overloads. Every overload leads into one private method that
 * configures a single lazily created request object. That method applies NTLM or auto-login
 * credentials and optional session authorization, sends the request, and maps HTTP failures to
 * service exceptions. The static NTLM settings are shared by all instances of every subclass.
 */
using System;
using System.Collections;
using System.Text;
using System.Net;
using System.IO;
using System.Security;
using Minerex.West.Welvolia;
using Minerex.West.Welvolia.Communication;
using Minerex.West.Welvolia.Configuration;
using BTServiceIOObjects = Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects;
using System.Collections.Generic;

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    public abstract class ServiceRequest
    {
        #region Static properties

        /// <summary>
        /// These are static, so credentials set through any subclass apply to every request. When
        /// the username is empty, requests log in as AUTOLOGIN instead.
        /// </summary>
        protected static string NTLMUsername { get; set; }
        protected static string NTLMPassword { get; set; }
        protected static string NTLMDomain { get; set; }

        #endregion

        #region class variables

        /// <summary>
        /// Created on first use by MakeServiceCall and reused for every later call on this
        /// instance, with its settings reassigned each time.
        /// </summary>
        protected IWelvoliaRequest _webRequest = null;

        #endregion

        #region Public methods

        /// <summary>
        /// Wraps each citation as one paragraph with a single subparagraph, escaping XML special
        /// characters. For example, Id 5 with text "A &amp; B" becomes &lt;paragraph
        /// id="5"&gt;&lt;subparagraph&gt;A &amp;amp; B&lt;/subparagraph&gt;&lt;/paragraph&gt;.
        /// </summary>
        public string ProcessCitations(Session session, List<BTServiceIOObjects.BTCitationInput> citations, bool bGetFlags, Guid uniqueId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><paragraphs>");
            foreach (BTServiceIOObjects.BTCitationInput cite in citations)
            {
                sb.AppendFormat("<paragraph id=\"{0}\"><subparagraph>{1}</subparagraph></paragraph>", SecurityElement.Escape(Convert.ToString(cite.Id)), SecurityElement.Escape(Convert.ToString(cite.CitationText)));
            }
            sb.Append("</paragraphs>");

            return ProcessCitationsCall(sb.ToString(), session.AuthenticationToken, bGetFlags, uniqueId);
        }

        /// <summary>
        /// Works like ProcessCitations, but each paragraph may carry several subparagraphs, each
        /// escaped and wrapped separately. A paragraph with none yields an empty paragraph element.
        /// </summary>
        public string ProcessParagraphs(Session session, List<BTServiceIOObjects.BTParagraphInput> paragraphs, bool bGetFlags, Guid uniqueId)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><paragraphs>");
            foreach (BTServiceIOObjects.BTParagraphInput p in paragraphs)
            {
                sb.AppendFormat("<paragraph id=\"{0}\">", SecurityElement.Escape(Convert.ToString(p.Id)));
                foreach (string sub in p.SubParagraphs)
                {
                    sb.AppendFormat("<subparagraph>{0}</subparagraph>", SecurityElement.Escape(sub));
                }
                sb.AppendFormat("</paragraph>");
            }
            sb.Append("</paragraphs>");

            return ProcessCitationsCall(sb.ToString(), session.AuthenticationToken, bGetFlags, uniqueId);
        }

        /// <summary>
        /// Reads back results for the uniqueId given to a process call and decodes the JSON reply
        /// into a Hashtable.
        /// </summary>
        public Hashtable GetResults(Session session, Guid uniqueId, int firstItem, int numItemsToRetrieve)
        {
            return (Hashtable)JSON.JsonDecode(GetResultsCall(session.AuthenticationToken, uniqueId, firstItem, numItemsToRetrieve));
        }
        #endregion

        #region URL calling
        protected abstract string ProcessCitationsCall(string postData, string authenticationToken, bool bGetFlags, Guid uniqueId);
        protected abstract string GetResultsCall(string authenticationToken, Guid uniqueId, int firstItem, int numItemsToRetrieve);
        #endregion

        #region helper methods

        /// <summary>
        /// Resolves the request implementation through the ServiceLocator by the service name
        /// WestHttpWebRequest, rather than constructing it directly.
        /// </summary>
        protected IWelvoliaRequest NewWebRequest()
        {
            ServiceLocator welvoliaServiceLocator = ServiceLocator.Create();
            IWelvoliaRequest welvoliaRequest = (IWelvoliaRequest)welvoliaServiceLocator.LocateService(
                "WestHttpWebRequest", null);
            return welvoliaRequest;
        }

        protected string MakeServicePutCall(string url, string putData, string contentType)
        {
            return MakeServiceCall(url, putData, contentType, WestHttpWebRequest.WebRequestMethod.PUT, null);
        }
        /// <summary>
        /// DELETE requests carry no body and no content type.
        /// </summary>
        protected string MakeServiceDeleteCall(string url)
        {
            return MakeServiceCall(url, null, null, WestHttpWebRequest.WebRequestMethod.DELETE, null);
        }
        /// <summary>
        /// Both plain overloads use POST, even when postData is null and no body is sent, as
        /// happens for the read calls in BTServiceRequest.
        /// </summary>
        protected string MakeServiceCall(string url, string postData, string contentType)
        {
            return MakeServiceCall(url, postData, contentType, WestHttpWebRequest.WebRequestMethod.POST, null);
        }
        protected string MakeServiceCall(string url, string postData, string contentType, Session session)
        {
            return MakeServiceCall(url, postData, contentType, WestHttpWebRequest.WebRequestMethod.POST, session);
        }

        private string MakeServiceCall(string url, string postData, string contentType, WestHttpWebRequest.WebRequestMethod requestMethod, Session session)
        {
            if (_webRequest == null)
            {
                _webRequest = NewWebRequest();
            }

            _webRequest.Timeout = 120;
            _webRequest.RequestMethod = (int)requestMethod;
            _webRequest.HttpProtocolVersion = this.HttpProtocolVersion;

            if (String.IsNullOrEmpty(NTLMUsername))
            {
                _webRequest.Username = "AUTOLOGIN";
            }
            else
            {
                _webRequest.Username = NTLMUsername;
                _webRequest.Password = NTLMPassword;
                _webRequest.Domain = NTLMDomain;
            }

            // The session token goes into the Authorization header only when a session with a
            // non-empty token is supplied.
            if (session != null && !String.IsNullOrEmpty(session.AuthenticationToken))
            {
                _webRequest.AddHeader("Authorization", session.AuthenticationToken);
            }

            // A body is attached only when postData is non-empty. An empty or missing content type
            // falls back to application/json.
            if (postData != null && postData.Length > 0)
            {
                if (contentType == null || contentType.Length == 0)
                {
                    _webRequest.ContentType = "application/json";
                }
                else
                {
                    _webRequest.ContentType = contentType;
                }
                _webRequest.AddPostBuffer(postData);
            }

            string response = null;

            try
            {
                response = _webRequest.GetRequestString(url, false);
            }
            catch (WebException ex)
            {
                // Unauthorized access.
                if (ex.Response == null)
                {
                    // A WebException that carries no response, such as a failed connection,
                    // becomes ServerCommunicationException.
                    throw new ServiceExceptions.ServerCommunicationException();
                }

                // The response is assumed to be an HttpWebResponse. A 401 status becomes
                // NTLMAuthorizationException.
                if (((HttpWebResponse)ex.Response).StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new ServiceExceptions.NTLMAuthorizationException();
                }

                // Other exception.
                StreamReader strm = null;
                try
                {
                    // For any other HTTP error status, the error body is read and returned like a
                    // normal reply, so callers decode the server's error payload.
                    strm = new StreamReader(ex.Response.GetResponseStream());
                    response = strm.ReadToEnd();
                }
                finally
                {
                    strm.Close();
                }
            }

            try
            {
                // An empty or missing body returns null, which the decoding callers then pass to
                // JSON.JsonDecode.
                if(response != null && response.Length > 0)
                {
                    return response;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to parse JSON response.", ex);
            }
            return null;
        }


        /// <summary>
        /// Lets each subclass choose the HTTP version applied to every request.
        /// </summary>
        protected abstract Version HttpProtocolVersion { get; }
        #endregion
    }
}
