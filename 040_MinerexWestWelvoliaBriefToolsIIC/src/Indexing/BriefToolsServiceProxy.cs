/*
 * Wraps calls to the brief-tools web service, turning its collection, document and citation
 * results into CacheCollectionInfo, CacheDocumentInfo and ServerCitation objects. Each call
 * creates a new BTServiceHelper and passes the caller's password through. CrackCites uses
 * KMServiceHelper instead when the configuration asks for it. In the collection and document
 * methods, a SoapException becomes CiteRecognitionException(-1000) and any other exception is
 * wrapped in a CiteRecognitionException. CrackCites instead maps network and SOAP failures to
 * plain Exceptions with user-facing messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Minerex.West.BriefToolsII.ServiceIntegration;
using Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.Integration;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    public class BriefToolsServiceProxy
    {
        #region Private Data Members

        private string _citator_url;
        private string _index_url;

        #endregion

        #region Constructors

        public BriefToolsServiceProxy(string citator_url, string index_url)
        {
            _citator_url = citator_url;
            _index_url = index_url;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the index service URL given to the constructor.
        /// </summary>
        public string Target
        {
            get { return _index_url; }
        }

        #endregion

        #region Collection/Document Manipulation

        /// <summary>
        /// A null list from the service gives an empty array. Every collection returned is marked
        /// not stale.
        /// </summary>
        public object[] GetCollections(string password)
        {
            CacheCollectionInfo[] result_cols = null;

            List<BTCollectionInfo> arr_cols = null;

            try
            {
                arr_cols = new BTServiceHelper().RetrieveCollectionInfo(password);
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                // SOAP faults are reduced to code -1000, so the fault detail does not reach the
                // caller.
                throw (new CiteRecognitionException(-1000));
            }
            catch (Exception e)
            {
                throw (new CiteRecognitionException(e));
            }

            result_cols = new CacheCollectionInfo[arr_cols == null ? 0 : arr_cols.Count];
            if (arr_cols != null)
            {
                int i = 0;

                foreach (BTCollectionInfo win_col in arr_cols)
                    result_cols[i++] = new CacheCollectionInfo(win_col.CollectionId, win_col.CollectionName, win_col.CollectionIndexOriginator, win_col.CollectionIndexOriginatorName, win_col.CollectionLastIndexedDate, false);
            }

            return result_cols;
        }

        /// <summary>
        /// Sends a single collection input with DateTime.MinValue as its date and keeps the first
        /// id the service returns.
        /// </summary>
        public object AddCollection(string location, string password, string user_name)
        {
            string the_col_id;
            
            try
            {
                the_col_id = new BTServiceHelper().AddCollections(password, new List<BTCollectionInput>(new BTCollectionInput[] { new BTCollectionInput(location, user_name, password, DateTime.MinValue) }))[0];
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                throw (new CiteRecognitionException(-1000));
            }
            catch (Exception e)
            {
                throw (new CiteRecognitionException(e));
            }
            // Built locally rather than read back from the service. The password fills the
            // originator_id slot, the user name fills originator_name, the date is now, and the
            // collection is marked stale.
            return new CacheCollectionInfo(the_col_id, location, password, user_name, DateTime.Now, true);
        }

        /// <summary>
        /// Returns true whenever the call does not throw. Any failure reaches the caller only as an
        /// exception.
        /// </summary>
        public bool DeleteCollection(string cid, string password)
        {
            try
            {
                new BTServiceHelper().DeleteCollections(password, new List<string>(new string[]{cid}));
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                throw (new CiteRecognitionException(-1000));
            }
            catch (Exception e)
            {
                throw (new CiteRecognitionException(e));
            }

            return true;
        }

        /// <summary>
        /// An unknown collection, or one whose Documents list is null, gives an empty array.
        /// </summary>
        public object[] GetDocuments(string cid, string password)
        {
            BTCollectionInfo the_result = null;
            
            List<BTCollectionInfo> arr_cols;
            
            try
            {
                arr_cols = new BTServiceHelper().RetrieveCollectionInfo(password, new List<string>(new string[]{cid}));
                if (arr_cols.Count > 0)
                    the_result = arr_cols[0];
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                throw (new CiteRecognitionException(-1000));
            }
            catch (Exception e)
            {
                throw (new CiteRecognitionException(e));
            }

            int num_docs = 0;

            if (the_result != null && the_result.Documents != null)
                num_docs = the_result.Documents.Count;

            CacheDocumentInfo[] the_docs = new CacheDocumentInfo[num_docs];
            if (num_docs != 0)
            {
                int i = 0;
                foreach (BTDocumentInfo btdoc in the_result.Documents)
                {
                    // The include flag is inverted into the excluded argument: DocumentIncludeFlag
                    // false means excluded true. Null author and error text become "". State is 0
                    // and stale is false.
                    the_docs[i++] = new CacheDocumentInfo(btdoc.DocumentId, cid, 0, btdoc.DocumentName, (btdoc.DocumentAuthor == null ? "" : btdoc.DocumentAuthor), btdoc.DocumentModifiedDate, btdoc.DocumentCreatedDate, btdoc.DocumentSize, btdoc.DocumentLastIndexDate, false, (btdoc.DocumentIncludeFlag ? 0 : 1) != 0, (btdoc.DocumentErrorMessage == null ? "" : btdoc.DocumentErrorMessage) );
                }
            }

            return the_docs;
        }

        /// <summary>
        /// Each cite is sent with id 0 and only its CiteText. The size is narrowed to int, the
        /// error message is set only for a negative error_code, and the include flag is the inverse
        /// of exclude.
        /// </summary>
        private BTDocumentInput BuildDocument(string docname, string did, DateTime mod_date, DateTime create_date, long size, bool exclude, string author, ArrayList cites, int error_code)
        {
            int num_cites = ( cites == null ? 0 : cites.Count );

            List<BTCitationInput> the_cites = new List<BTCitationInput>();

            if (cites != null)
            {
                BTCitationInput the_cite;
                foreach (CiteInfo ci in cites)
                {
                    the_cite = new BTCitationInput(0, ci.CiteText);
                    the_cites.Add(the_cite);
                }
            }

            BTDocumentInput btdoc = new BTDocumentInput(docname, author, (int)size, error_code, (error_code < 0 ? "General error indexing document" : null), !(exclude), create_date, DateTime.MinValue, mod_date, the_cites);
            return btdoc;
        }

        /// <summary>
        /// Wraps the single document in a collection reference and takes the first document the
        /// service returns from UpdateRelationships.
        /// </summary>
        public object UpdateDocument(string docname, string cid, string did, DateTime mod_date, DateTime create_date, long size, bool exclude, string author, ArrayList cites, string password, int error_code)
        {
            BTDocumentInfo doc;

            try
            {
                BTDocumentInput btdoc = BuildDocument(docname, did, mod_date, create_date, size, exclude, author, cites, error_code);
                BTCollectionReference cref = new BTCollectionReference(cid, new List<BTDocumentInput>(new BTDocumentInput[] { btdoc }));

                // use the briefs service
                doc = new BTServiceHelper().UpdateRelationships(password, new List<BTCollectionReference>(new BTCollectionReference[] { cref }))[0];
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                throw (new CiteRecognitionException(-1000));
            }
            catch (Exception e)
            {
                throw (new CiteRecognitionException(e));
            }

            // The service's DocumentId is used only when did is empty, which is the AddDocument
            // case. Otherwise the caller's id is kept. Only the last-indexed date and the error
            // text come from the service; every other field comes from the caller.
            CacheDocumentInfo the_result = new CacheDocumentInfo((did.Length == 0 ? doc.DocumentId : did), cid, 0, docname, author, mod_date, create_date, (int)size, doc.DocumentLastIndexDate, false, exclude, (doc.DocumentErrorMessage == null ? "" : doc.DocumentErrorMessage));
            return the_result;
        }

        /// <summary>
        /// An empty document id tells UpdateDocument that this is a new document.
        /// </summary>
        public object AddDocument(string docname, string cid, DateTime mod_date, DateTime create_date, long size, bool exclude, string author, ArrayList cites, string password, int error_code)
        {
            return UpdateDocument(docname, cid, "", mod_date, create_date, size, exclude, author, cites, password, error_code);
        }

        /// <summary>
        /// A CiteRecognitionException thrown inside the try is rethrown as is, not wrapped again by
        /// the general catch.
        /// </summary>
        public bool DeleteDocument(string did, string password)
        {
            try
            {
                new BTServiceHelper().DeleteDocuments(password, new List<string>(new string[]{did}));
            }
            catch (CiteRecognitionException)
            {
                throw;
            }
            catch (System.Web.Services.Protocols.SoapException)
            {
                throw (new CiteRecognitionException(-1000));
            }
            catch (Exception e)
            {
                throw (new CiteRecognitionException(e));
            }

            return true;
        }

        #endregion
        
        #region Cite Crackering

        /// <summary>
        /// Returns null and leaves both URLs null when base_cites is empty. After a successful
        /// lookup, both URLs are set to "".
        /// </summary>
        public object[] CrackCites(ArrayList base_cites, bool get_flags, out string report_url, out string monitor_url)
        {
            report_url = null;
            monitor_url = null;

            if (base_cites.Count < 1)
                return null;

            Hashtable ht = new Hashtable();
            foreach (CiteInfo ci in base_cites)
            {
                // Keeps the first CiteInfo for each MatchID. For example, cites with MatchIDs 5, 5
                // and 7 produce two inputs.
                if (!ht.Contains(ci.MatchID))
                    ht[ci.MatchID] = ci;
            }
            
            BTCitationInput[] cites = new BTCitationInput[ht.Count];
            {
                int i = 0;
                BTCitationInput the_cite;
                
                // Hashtable order is unspecified, so the cites are sent in no particular order
                // relative to base_cites.
                foreach (CiteInfo ci in ht.Values)
                {
                    the_cite = new BTCitationInput(ci.MatchID, ci.FullCiteText);
                    cites[i++] = the_cite;
                }

                List<BTCitationInfo> cols = null;

                try
                {
                    Config config = new Config();

                    // The configuration decides which helper answers the lookup. Both helpers are
                    // given a progress bar with a dialog.
                    if (config.UsingKMCiteRec == false)
                        cols = new BTServiceHelper().RetrieveCitationInfo(new List<BTCitationInput>(cites), get_flags, new ProgressBar(new ProgressDlg()));
                    else
                        cols = new KMServiceHelper().RetrieveCitationInfo(new List<BTCitationInput>(cites), get_flags, new ProgressBar(new ProgressDlg()));
                }
                catch (System.Net.WebException wex)
                {
                    // This throws a plain Exception rather than a CiteRecognitionException, so
                    // handlers that catch only CiteRecognitionException will not see it.
                    throw new Exception("Your request cannot be processed. Use of West BriefTools requires an online connection. " + wex.Message);

                }
                catch (System.Web.Services.Protocols.SoapException)
                {
                    string err = "Your Westlaw password is not set up for access to this service.  Please contact 1-800-555-0100. ";
                    throw new Exception(err);
                }
                catch (Exception e)
                {
                    throw (new CiteRecognitionException(e));
                }

                // ParagraphId is converted to int and the category is derived from the
                // CitationType string. Both string fields passed here are left empty.
                ServerCitation[] result = new ServerCitation[cols.Count];
                {
                    int j = 0;
                    foreach (BTCitationInfo c in cols)
                        result[j++] = new ServerCitation(Convert.ToInt32(c.ParagraphId), c.CitationText, c.CitationId, "", "", c.KeyciteFlag, (int)BT_CiteFinderCitationWrapper.GetCategoryFromString(c.CitationType), true, new string[0], new string[0]);

                    report_url = "";
                    monitor_url = "";

                    return result;
                }
            }
        }

        #endregion
    }
}
