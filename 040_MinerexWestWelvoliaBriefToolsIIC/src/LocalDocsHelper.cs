/*
 * Turns a citation into a flat, numbered list of display items by asking the brief tools service
 * which collected documents relate to it. Each document becomes a LocalDocDisplayItem whose path
 * is its collection name, and any failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Minerex.West.BriefToolsII.ServiceIntegration;
using Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition
{
    public class LocalDocsHelper
    {
        private string _citation;

        public LocalDocsHelper(string citation)
        {
            _citation = citation;
        }

        public List<LocalDocDisplayItem> RetrieveLocalRelationships()
        {
            List<LocalDocDisplayItem> list = new List<LocalDocDisplayItem>();
            BriefToolsServiceWrapper service = new BriefToolsServiceWrapper();

            try
            {
                List<BTCollectionInfo> documentList = service.GetRelationshipInfo(_citation.Trim());
                // Numbering starts at 1 and runs across collections, so collections with 2 and 3
                // documents give indices 1 to 5. Collections with null Documents are skipped and
                // use no numbers.
                int i = 1;
                foreach (BTCollectionInfo collectionInfo in documentList)
                {
                    if (collectionInfo.Documents!=null)
                    {
                        foreach (BTDocumentInfo documentInfo in collectionInfo.Documents)
                        {
                            // Joins the names with a backslash, which the item constructor splits
                            // on Path.DirectorySeparatorChar to recover the collection name as the
                            // path. A null author becomes an empty string, and the owner is the
                            // collection's originator name.
                            LocalDocDisplayItem doc = new LocalDocDisplayItem(i++, collectionInfo.CollectionName + "\\" + documentInfo.DocumentName,
                                documentInfo.DocumentAuthor == null ? "" : documentInfo.DocumentAuthor, 
                                collectionInfo.CollectionIndexOriginatorName,
                                documentInfo.DocumentModifiedDate.ToString(), documentInfo.DocumentCreatedDate.ToString(), 
                                documentInfo.DocumentSize.ToString());
                            list.Add(doc);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged here and then rethrown, so callers never receive a partial
                // list.
                BriefToolsLog logger = new BriefToolsLog();
                logger.LogError("Error retrieving local document relationships",ex);
                throw ex;
            }
            return list;
        }

        /********** Private Member Functions ***********************************/

        // translate the network name into a local one
        private static string MapDirectoryName(string dirname)
        {
            // Lazily skips up to the first C$ and keeps the rest, so \\server\C$\docs becomes
            // C:\docs; names without C$ come back unchanged.
            Regex rx = new Regex(@".*?C\$(?'remain'.*)");
            Match m = rx.Match(dirname);
            if (m.Success)
                return "C:" + m.Groups["remain"].Value;
            else
                return dirname;
        }
    }
}
