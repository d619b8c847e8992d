/*
 * Reads collection records from decoded service data. Each collection Hashtable becomes one
 * object, and its Documents array is handed to BTDocumentInfo, which parses the nested document
 * records in turn. A protected constructor lets input subclasses build the same shape from
 * explicit values instead of from a table.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects
{
    public class BTCollectionInfo
    {
        #region Constants

        /// <summary>
        /// These key names are shared by the parsing constructor here and by the GetHashtable of
        /// input subclasses, so reading and writing use the same wire names.
        /// </summary>
        protected const string COL_ID = "CollectionId";
        protected const string COL_NAME = "CollectionName";
        protected const string COL_IDX_ORIG_NAME = "CollectionIndexOriginatorName";
        protected const string COL_IDX_ORIG = "CollectionIndexOriginator";
        protected const string COL_LAST_IDX_DATE = "CollectionLastIndexedDate";
        protected const string DOCUMENTS = "Documents";

        #endregion

        #region Properties

        public string CollectionId { get; private set; }
        public string CollectionName { get; private set; }
        public string CollectionIndexOriginatorName { get; private set; }
        public string CollectionIndexOriginator { get; private set; }
        public DateTime CollectionLastIndexedDate { get; private set; }
        public List<BTDocumentInfo> Documents { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// A missing string key becomes null. A missing CollectionLastIndexedDate throws, because
        /// unboxing null to DateTime fails. A value of the wrong type throws InvalidCastException.
        /// </summary>
        public BTCollectionInfo(
            Hashtable ht)
        {
            CollectionId = (string)ht[COL_ID];
            CollectionName = (string)ht[COL_NAME];
            CollectionIndexOriginatorName = (string)ht[COL_IDX_ORIG_NAME];
            CollectionIndexOriginator = (string)ht[COL_IDX_ORIG];
            // ToLocalTime treats a value of Unspecified kind as UTC and leaves a value of Local
            // kind unchanged.
            CollectionLastIndexedDate = ((DateTime)ht[COL_LAST_IDX_DATE]).ToLocalTime(); // Change to local time for presentation.
            Documents = BTDocumentInfo.GetBTDocumentInfos(
                (ArrayList)ht[DOCUMENTS]);
        }

        protected BTCollectionInfo(
            string collectionId,
            string collectionName,
            string collectionIndexOriginatorName,
            string collectionIndexOriginator,
            DateTime collectionLastIndexedDate,
            List<BTDocumentInfo> documents)
        {
            CollectionId = collectionId;
            CollectionName = collectionName;
            CollectionIndexOriginatorName = collectionIndexOriginatorName;
            CollectionIndexOriginator = collectionIndexOriginator;
            CollectionLastIndexedDate = collectionLastIndexedDate;
            Documents = documents;
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// A null list yields an empty list rather than null. Every element must be a Hashtable, or
        /// the foreach cast throws.
        /// </summary>
        public static List<BTCollectionInfo> GetBTCollectionInfos(
            ArrayList rawCollectionInfos)
        {
            List<BTCollectionInfo> collectionInfos = new List<BTCollectionInfo>();
            if (rawCollectionInfos == null) { return collectionInfos; }

            foreach (Hashtable rawCollectionInfo in rawCollectionInfos)
            {
                collectionInfos.Add(new BTCollectionInfo(
                    rawCollectionInfo));
            }

            return collectionInfos;
        }

        #endregion
    }
}
