/*
 * Builds collection records for sending to the service. BTCollectionInput carries a new collection
 * without an id, and BTCollectionReference points at an existing collection by id along with its
 * documents. GetHashtable turns either one into a table keyed like the parsed form, serializing
 * each document through BTDocumentInput.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects
{
    public class BTCollectionInput : BTCollectionInfo, BTServiceInputBase
    {
        #region Constructor

        /// <summary>
        /// A new collection has no id and no documents, so GetHashtable later writes a null id and
        /// leaves out the Documents key.
        /// </summary>
        public BTCollectionInput(
            string collectionName,
            string collectionIndexOriginatorName,
            string collectionIndexOriginator,
            DateTime collectionLastIndexedDate) :
            base(null,
                collectionName,
                collectionIndexOriginatorName,
                collectionIndexOriginator,
                collectionLastIndexedDate,
                null)
        {
        }

        /// <summary>
        /// documents must not be null, because ConvertAll is called on it directly. The elements
        /// are only upcast, so GetHashtable can cast them back to BTDocumentInput.
        /// </summary>
        protected BTCollectionInput(
           string collectionId,
           string collectionName,
           string collectionIndexOriginatorName,
           string collectionIndexOriginator,
           DateTime collectionLastIndexedDate,
           List<BTDocumentInput> documents) :
           base(collectionId,
               collectionName,
               collectionIndexOriginatorName,
               collectionIndexOriginator,
               collectionLastIndexedDate,
               documents.ConvertAll<BTDocumentInfo>(
                    delegate(BTDocumentInput docInput)
                    {
                        return (BTDocumentInfo)docInput;
                    }))
        {
        }
        #endregion

        #region Public methods

        public virtual Hashtable GetHashtable()
        {
            Hashtable newTable = new Hashtable();

            // The id is written as null here; BTCollectionReference replaces it after calling this
            // base method.
            newTable[COL_ID] = null;
            newTable[COL_NAME] = CollectionName;
            newTable[COL_IDX_ORIG_NAME] = CollectionIndexOriginatorName;
            newTable[COL_IDX_ORIG] = CollectionIndexOriginator;
            newTable[COL_LAST_IDX_DATE] = CollectionLastIndexedDate;

            if (Documents != null)
            {
                ArrayList documentList = new ArrayList();
                // The foreach casts each entry to BTDocumentInput, which holds for documents
                // stored through the protected constructor.
                foreach (BTDocumentInput doc in Documents)
                {
                    documentList.Add(doc.GetHashtable());
                }
                newTable[DOCUMENTS] = documentList;
            }
            
            return newTable;
        }

        #endregion
    }

    public class BTCollectionReference : BTCollectionInput
    {
        #region Constructor

        public BTCollectionReference(
            string collectionId,
            List<BTDocumentInput> documents) :
            base(
                collectionId,
                null,
                null,
                null,
                DateTime.MinValue,
                documents)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reuses the base table and replaces the null id. For example, a reference with id "c1"
        /// yields CollectionId = "c1" plus its Documents list.
        /// </summary>
        public override Hashtable GetHashtable()
        {
            Hashtable newTable = base.GetHashtable();
            newTable[COL_ID] = CollectionId;
            
            return newTable;
        }

        #endregion
    }
}
