/*
 * Parses document records from decoded service data, one object per Hashtable, and hands each
 * document's Citations array to BTCitationInfo. The protected constructor builds the same shape
 * from explicit values for BTDocumentInput, which reuses the key constants below when writing
 * tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects
{
    public class BTDocumentInfo
    {
        #region Constants

        /// <summary>
        /// Wire key names, used for reading here and for writing in BTDocumentInput.GetHashtable.
        /// </summary>
        protected const string DOC_ID = "DocumentId";
        protected const string DOC_NAME = "DocumentName";
        protected const string DOC_AUTH = "DocumentAuthor";
        protected const string DOC_SIZE = "DocumentSize";
        protected const string DOC_ERR_CODE = "DocumentErrorCode";
        protected const string DOC_ERR_MSG = "DocumentErrorMessage";
        protected const string DOC_INCLUDE_FLAG = "DocumentIncludeFlag";
        protected const string DOC_CREATED_DATE = "DocumentCreatedDate";
        protected const string DOC_LAST_INDEX_DATE = "DocumentLastIndexDate";
        protected const string DOC_MOD_DATE = "DocumentModifiedDate";
        protected const string CITATIONS = "Citations";
        
        #endregion

        #region Properties

        public string DocumentId { get; private set; }
        public string DocumentName { get; private set; }
        public string DocumentAuthor { get; private set; }
        public int DocumentSize { get; private set; }
        public int DocumentErrorCode { get; private set; }
        public string DocumentErrorMessage { get; private set; }
        public bool DocumentIncludeFlag { get; private set; }
        public DateTime DocumentCreatedDate { get; private set; }
        public DateTime DocumentLastIndexDate { get; private set; }
        public DateTime DocumentModifiedDate { get; private set; }
        public List<BTCitationInfo> Citations { get; private set; }


        #endregion

        #region Constructor

        /// <summary>
        /// Strings are read with casts, so a missing key gives null and a non-string value throws.
        /// </summary>
        public BTDocumentInfo(
            Hashtable ht)
        {
            DocumentId = (string)ht[DOC_ID];
            DocumentName = (string)ht[DOC_NAME];
            DocumentAuthor = (string)ht[DOC_AUTH];
            // Convert.ToInt32 accepts any boxed numeric type and turns a missing key into 0,
            // unlike a direct unboxing cast. For example, a double 1024.0 becomes 1024.
            DocumentSize = Convert.ToInt32(ht[DOC_SIZE]);
            DocumentErrorCode = Convert.ToInt32(ht[DOC_ERR_CODE]);
            DocumentErrorMessage = (string)ht[DOC_ERR_MSG];
            // This is a direct unboxing. A missing include flag or date throws
            // NullReferenceException, and a value of another type throws InvalidCastException.
            DocumentIncludeFlag = (bool)ht[DOC_INCLUDE_FLAG];
            DocumentCreatedDate = (DateTime)ht[DOC_CREATED_DATE];
            // Only the last index date is moved to local time. The created and modified dates keep
            // whatever kind the decoder produced.
            DocumentLastIndexDate = ((DateTime)ht[DOC_LAST_INDEX_DATE]).ToLocalTime(); // Change to local time for presentation.
            DocumentModifiedDate = (DateTime)ht[DOC_MOD_DATE];
            Citations = BTCitationInfo.GetBTCitationInfos(
                (ArrayList)ht[CITATIONS]);
        }

        /// <summary>
        /// DocumentId is not a parameter, so documents built through this constructor have a null
        /// id.
        /// </summary>
        protected BTDocumentInfo(
            string documentName,
            string documentAuthor,
            int documentSize,
            int documentErrorCode,
            string documentErrorMessage,
            bool documentIncludeFlag,
            DateTime documentCreatedDate,
            DateTime documentLastIndexDate,
            DateTime documentModifiedDate,
            List<BTCitationInfo> citations)
        {
            DocumentName = documentName;
            DocumentAuthor = documentAuthor;
            DocumentSize = documentSize;
            DocumentErrorCode = documentErrorCode;
            DocumentErrorMessage = documentErrorMessage;
            DocumentIncludeFlag = documentIncludeFlag;
            DocumentCreatedDate = documentCreatedDate;
            DocumentLastIndexDate = documentLastIndexDate;
            DocumentModifiedDate = documentModifiedDate;
            Citations = citations;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns an empty list for null input. Each element must be a Hashtable.
        /// </summary>
        public static List<BTDocumentInfo> GetBTDocumentInfos(
            ArrayList rawDocumentInfos)
        {
            List<BTDocumentInfo> documentInfos = new List<BTDocumentInfo>();
            if (rawDocumentInfos == null) { return documentInfos; }

            foreach (Hashtable rawDocumentInfo in rawDocumentInfos)
            {
                documentInfos.Add(new BTDocumentInfo(
                    rawDocumentInfo));
            }

            return documentInfos;
        }

        #endregion
    }
}
