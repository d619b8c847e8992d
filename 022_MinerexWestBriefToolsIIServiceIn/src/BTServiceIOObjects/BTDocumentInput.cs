/*
 * Represents a document to be sent to the service, built from explicit values. It writes itself
 * back into a Hashtable with the same keys BTDocumentInfo reads, nesting one table per citation.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects
{
    public class BTDocumentInput : BTDocumentInfo, BTServiceInputBase
    {
        #region Constructor

        /// <summary>
        /// citations must not be null, because ConvertAll runs on it during base construction. The
        /// citation objects are upcast in place; they are not converted into new objects.
        /// </summary>
        public BTDocumentInput(
            string documentName,
            string documentAuthor,
            int documentSize,
            int documentErrorCode,
            string documentErrorMessage,
            bool documentIncludeFlag,
            DateTime documentCreatedDate,
            DateTime documentLastIndexDate,
            DateTime documentModifiedDate,
            List<BTCitationInput> citations) :
            base(
                documentName,
                documentAuthor,
                documentSize,
                documentErrorCode,
                documentErrorMessage,
                documentIncludeFlag,
                documentCreatedDate,
                documentLastIndexDate,
                documentModifiedDate,
                citations.ConvertAll<BTCitationInfo>(
                    delegate(BTCitationInput citationInput)
                    {
                        return (BTCitationInfo)citationInput;
                    }))
        {
        }

        #endregion

        #region Public methods

        public Hashtable GetHashtable()
        {
            Hashtable newTable = new Hashtable();

            // DocumentId is null for objects made by this class's constructor, because the base
            // constructor it calls does not set it.
            newTable[DOC_ID] = DocumentId;
            newTable[DOC_NAME] = DocumentName;
            newTable[DOC_AUTH] = DocumentAuthor;
            newTable[DOC_SIZE] = DocumentSize;
            newTable[DOC_ERR_CODE] = DocumentErrorCode;
            newTable[DOC_ERR_MSG] = DocumentErrorMessage;
            newTable[DOC_INCLUDE_FLAG] = DocumentIncludeFlag;
            newTable[DOC_CREATED_DATE] = DocumentCreatedDate;
            newTable[DOC_LAST_INDEX_DATE] = DocumentLastIndexDate;
            newTable[DOC_MOD_DATE] = DocumentModifiedDate;
            ArrayList citationList = new ArrayList();
            // Each citation is cast back to BTCitationInput, which holds because the constructor
            // only stored BTCitationInput instances. The Citations key is always written, as an
            // empty list when there are no citations.
            foreach(BTCitationInput cite in Citations)
            {
                citationList.Add(cite.GetHashtable());
            }
            newTable[CITATIONS] = citationList;

            return newTable;
        }

        #endregion
    }
}
