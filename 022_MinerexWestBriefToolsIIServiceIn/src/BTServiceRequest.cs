/*
 * Builds the concrete service endpoints on top of ServiceRequest. Each public method turns its
 * arguments into a URL under the configured index server address, sends it through the base
 * class's MakeServiceCall overloads (POST, PUT or DELETE), and JSON-decodes the reply into a
 * Hashtable. Citation processing fills in the abstract hooks that ServiceRequest.ProcessCitations,
 * ProcessParagraphs and GetResults call. List arguments are joined with a pipe into one query
 * value, and collection updates are serialized from BTCollectionReference objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Collections;

using Minerex.West.Welvolia;
using Minerex.West.Welvolia.Configuration;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.BriefToolsII.Utilities;
using Minerex.West.Welvolia.Communication;
using Minerex.West.BriefToolsII.ServiceIntegration.ServiceExceptions;
using System.Net.Sockets;

using BTServiceIOObjects = Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects;

namespace Minerex.West.BriefToolsII.ServiceIntegration
{
    public class BTServiceRequest : ServiceRequest
    {
        #region Private Members

        /// <summary>
        /// Separator for list values packed into a single query parameter. For example, ids a, b
        /// and c become "a|b|c".
        /// </summary>
        private const string LIST_DELIM = "|";

        #endregion

        #region Properties

        /// <summary>
        /// The address is built by plain concatenation, so the configured base must end with a
        /// slash. A base of "X/" gives "X/Session.json", and AuthenticateWLAddress then gives
        /// "X/Session.json/Westlaw".
        /// </summary>
        public string AuthenticateBaseAddress
        {
            get
            {
                return _baseAddress + "Session.json";
            }
        }

        public string AuthenticateWLAddress
        {
            get
            {
                return AuthenticateBaseAddress + "/Westlaw";
            }
        }

        public string AuthenticateUltraAddress
        {
            get
            {
                return AuthenticateBaseAddress + "/Ultra";
            }
        }

        public string AuthenticateOnePassAddress
        {
            get
            {
                return AuthenticateBaseAddress + "/OnePass";
            }
        }

        /// <summary>
        /// Reads a fresh Config on every access and turns null into an empty string, so callers
        /// only need to test for empty.
        /// </summary>
        private string LocalJurisAbbr
        {
            get
            {
                Minerex.West.Welvolia.BriefToolsII.Utilities.Common.Config myConfig = new Minerex.West.Welvolia.BriefToolsII.Utilities.Common.Config();
                string localjuris = myConfig.LocalJurisdictionAbbr;
                if (localjuris == null || localjuris == String.Empty)
                    localjuris = "";
                return localjuris;
            }
        }

        #endregion

        #region Class members

        private string _sessionToken = "";
        private string _baseAddress = "http://services.example/V1/";
        #endregion

        #region Methods

        /// <summary>
        /// Replaces the field's initial base address with IndexServerURL from configuration. Every
        /// endpoint below is built from this value.
        /// </summary>
        public BTServiceRequest()
        {
            Minerex.West.Welvolia.BriefToolsII.Utilities.Common.Config myConfig = new Minerex.West.Welvolia.BriefToolsII.Utilities.Common.Config();
            _baseAddress = myConfig.IndexServerURL;
        }

        /// <summary>
        /// Only Westlaw authentication sends a request, posting the JSON body to the Westlaw
        /// session address. OnePass and Ultra throw NotImplementedException, and any other value
        /// throws a general Exception.
        /// </summary>
        internal string AuthenticateCall(AuthenticationType authenticationType, string postdata)
        {
            switch (authenticationType)
            {
                case AuthenticationType.Westlaw:
                    return MakeServiceCall(AuthenticateWLAddress, postdata, "application/json; charset=utf-8");
                case AuthenticationType.OnePass:
                    throw new NotImplementedException();
                case AuthenticationType.Ultra:
                    throw new NotImplementedException();
                default:
                    throw new Exception("Unknown authentication type in authenticate.");
            }
        }

        #region Status

        /// <summary>
        /// Passes the session so that MakeServiceCall adds its token as the Authorization header.
        /// The request goes out as POST with no body, and a reply that does not decode to a
        /// Hashtable makes the cast throw.
        /// </summary>
        public Hashtable GetSessionStatus(Session session)
        {
            return (Hashtable)JSON.JsonDecode(MakeServiceCall(String.Format(
                "{0}Session.json/Status",
                _baseAddress), null, "application/json", session));
        }

        #endregion

        #region Process text

        /// <summary>
        /// Posts the XML built by ProcessCitations or ProcessParagraphs to ProcessAndCrack under
        /// the caller's unique id, with the token in the "an" parameter. bGetFlags selects
        /// tooloption LinksAndFlags instead of LinksOnly.
        /// </summary>
        protected override string ProcessCitationsCall(string postData, string authenticationToken, bool bGetFlags, Guid uniqueId)
        { 
            try
            {
                string localjuris = LocalJurisAbbr;

                // The juris parameter is added only when a local jurisdiction is configured. For
                // example, the URL ends in "&tooloption=LinksOnly&juris=NY" rather than stopping
                // at tooloption.
                if (localjuris != String.Empty)
                    return MakeServiceCall(String.Format(
                            "{0}CiteFinder.json/ProcessAndCrack/{1}?an={2}&tooloption={3}&juris={4}",
                            _baseAddress, uniqueId.ToString(), authenticationToken, (bGetFlags) ? "LinksAndFlags" : "LinksOnly", localjuris),
                            postData, "text/xml");
                else
                    return MakeServiceCall(String.Format(
                        "{0}CiteFinder.json/ProcessAndCrack/{1}?an={2}&tooloption={3}",
                        _baseAddress, uniqueId.ToString(), authenticationToken, (bGetFlags) ? "LinksAndFlags" : "LinksOnly"),
                        postData, "text/xml");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fetches one page of results for the unique id used when processing, starting at
        /// firstItem (si) and asking for numItemsToRetrieve items (count). It is sent as POST with
        /// no body.
        /// </summary>
        protected override string GetResultsCall(string authenticationToken, Guid uniqueId, int firstItem, int numItemsToRetrieve)
        {
            try
            {
                return MakeServiceCall(String.Format(
                    "{0}CiteFinder.json/Results/{1}?an={2}&si={3}&count={4}",
                    _baseAddress, uniqueId.ToString(), authenticationToken, firstItem, numItemsToRetrieve), null, "text/xml");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Collection Indexing

        #region Collection

        /// <summary>
        /// Lists the user's collections. The empty content type has no effect, because no body is
        /// sent.
        /// </summary>
        public Hashtable GetCollections(string userid)
        {
            return (Hashtable)JSON.JsonDecode(GetCollectionsCall(userid));
        }

        string GetCollectionsCall(string userid)
        {
            try
            {
                return MakeServiceCall(String.Format(
                    "{0}CollectionIndexing.json/Collections/{1}",
                    _baseAddress, userid), null, "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Documents

        /// <summary>
        /// Joins the ids with LIST_DELIM without URL-encoding them. bFirst turns true after the
        /// first id, so only later ids get a leading pipe: ["a","b"] gives "a|b", and an empty list
        /// gives an empty collections parameter.
        /// </summary>
        public Hashtable GetCollectionDocuments(string userid, List<string> collectionIds)
        {
            StringBuilder cols = new StringBuilder();
            bool bFirst = false;
            foreach (string id in collectionIds)
            {
                if (bFirst)
                {
                    cols.Append(LIST_DELIM);
                }
                bFirst = true;
                cols.Append(id);
            }

            return (Hashtable)JSON.JsonDecode(GetCollectionDocumentsCall(userid, cols.ToString()));
        }

        string GetCollectionDocumentsCall(string userid, string collections)
        {
            try
            {
                return MakeServiceCall(String.Format(
                    "{0}CollectionIndexing.json/Collections/Documents/{1}?collections={2}",
                    _baseAddress, userid, collections), null, "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region AddCollection
        /// <summary>
        /// Encodes the whole collections list as one JSON array body and POSTs it to the user's
        /// collections address, the same URL that GetCollections calls without a body.
        /// </summary>
        public Hashtable AddCollections(string userid, ArrayList collections)
        {
            string postData = JSON.JsonEncode(collections);
            string result = MakeServiceCall(String.Format(
                    "{0}CollectionIndexing.json/Collections/{1}",
                    _baseAddress, userid), postData, "application/json");
            return (Hashtable)JSON.JsonDecode(result);
        }
        #endregion

        #region DeleteCollections

        /// <summary>
        /// Uses the same pipe joining as GetCollectionDocuments, sent as an HTTP DELETE with the
        /// ids in the query string and no body.
        /// </summary>
        public Hashtable DeleteCollections(string userid, List<string> collectionIds)
        {
            StringBuilder cols = new StringBuilder();
            bool bFirst = false;
            foreach (string id in collectionIds)
            {
                if (bFirst)
                {
                    cols.Append(LIST_DELIM);
                }
                bFirst = true;
                cols.Append(id);
            }

            return (Hashtable)JSON.JsonDecode(DeleteCollectionsCall(userid, cols.ToString()));
        }

        string DeleteCollectionsCall(string userid, string collections)
        {
            try
            {
                return MakeServiceDeleteCall(String.Format(
                    "{0}CollectionIndexing.json/Collections/{1}?collections={2}",
                    _baseAddress, userid, collections));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region GetDocumentStatus
        /// <summary>
        /// Unlike the other joins, each citation id is passed through BTHttpUtility.UrlEncode
        /// before joining. The pipe delimiters themselves are added unencoded.
        /// </summary>
        public Hashtable GetRelationships(string userid, List<string> citationIds)
        {
            StringBuilder cols = new StringBuilder();
            bool bFirst = false;
            
            foreach (string id in citationIds)
            {
                if (bFirst)
                {
                    cols.Append(LIST_DELIM);
                }
                bFirst = true;
                cols.Append(BTHttpUtility.UrlEncode(id));
            }

            return (Hashtable)JSON.JsonDecode(GetRelationshipsCall(userid, cols.ToString()));
        }

        string GetRelationshipsCall(string userid, string citations)
        {
            try
            {
                return MakeServiceCall(String.Format(
                    "{0}CollectionIndexing.json/Collections/Relationships/{1}?citations={2}",
                    _baseAddress, userid, citations), null, "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region UpdateDocumentStatus
        /// <summary>
        /// Each call to GetHashtable runs the BTCollectionReference override, so every table
        /// carries its collection id and document list. The resulting JSON array is sent with PUT.
        /// </summary>
        public Hashtable UpdateRelationships(string userid, List<BTServiceIOObjects.BTCollectionReference> collectionInputs)
        {
            ArrayList cols = new ArrayList();

            foreach (BTServiceIOObjects.BTCollectionInput col in collectionInputs)
            {
                cols.Add(col.GetHashtable());
            }

            string postData = JSON.JsonEncode(cols);
            return (Hashtable)JSON.JsonDecode(UpdateRelationshipsCall(userid, postData));
        }

        string UpdateRelationshipsCall(string userid, string jsonInput)
        {
            try
            {
                return MakeServicePutCall(String.Format(
                    "{0}CollectionIndexing.json/Collections/Relationships/{1}",
                    _baseAddress, userid), jsonInput, "application/json");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Admin
        /// <summary>
        /// Removes documents by id using the same pipe joining, through DELETE on the Documents
        /// address.
        /// </summary>
        public Hashtable DeleteDocuments(string userid, List<string> documentIds)
        {
            StringBuilder docs = new StringBuilder();
            bool bFirst = false;
            foreach (string id in documentIds)
            {
                if (bFirst)
                {
                    docs.Append(LIST_DELIM);
                }
                bFirst = true;
                docs.Append(id);
            }
            return (Hashtable)JSON.JsonDecode(DeleteDocumentsCall(userid, docs.ToString()));
        }

        string DeleteDocumentsCall(string userid, string documents)
        {
            try
            {
                return MakeServiceDeleteCall(String.Format(
                    "{0}CollectionIndexing.json/Documents/{1}?documents={2}",
                    _baseAddress, userid, documents));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #endregion

        #endregion


        /// <summary>
        /// MakeServiceCall reads this before every request, so all calls from this class use
        /// HTTP/1.1.
        /// </summary>
        protected override Version HttpProtocolVersion
        {
            get { return HttpVersion.Version11; }
        }
    }
}
