/*
 * Wraps one PortalObjectsLib case for COM and data-contract callers, copying its identifying
 * fields at construction and handing out the case's transcripts, pleadings, documents and research
 * as wrapper collections. Each collection is built on the first read of its property and then kept
 * in a private field, so later reads and sorts act on the same instance. The Sort methods take a
 * string key, reorder the matching collection through that collection's own Sort, and return the
 * cached collection. The Has properties and the licensing checks query the underlying case
 * directly and keep no state.
 */
using System;
using PortalObjectsLib;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
namespace Minerex.West.Drafting.ComponentIntegration
{
    [ComVisible(true)]
    [DataContract]
    public class CNBCase
    {
        // Private flat fields
        PortalObjectsLib.ICNBCase _case;
        /// <summary>
        /// Each collection field stays null until its property is first read; the Sort methods
        /// reach the collections through those properties, which creates them on demand.
        /// </summary>
        private CNBTranscripts _transcripts;
        CNBPleadings _pleadings;
        CNBDocuments _documents;
        CNBResearchs _researchs;

        /// <summary>
        /// The four DataMember values are copied once here, so they are a snapshot: later changes
        /// on the case object are not seen, and setting these properties does not write back to it.
        /// </summary>
        public CNBCase(PortalObjectsLib.ICNBCase iCase)
        {           
            _case = iCase;
            this.UID = _case.UID;
            this.Name = _case.Name;
            this.MatterNumber = _case.MatterNumber;
            this.FilePath = _case.FilePath; 
        }

        // Public Properties
        [DataMember]
        public string UID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string MatterNumber { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        // Public Properties

        public PortalObjectsLib.ICNBCase Case
        {
            get { return _case; }
        }

        /// <summary>
        /// Both licensing checks pass the enum straight to the case object and cache nothing, so
        /// each call asks the case again.
        /// </summary>
        public bool IsContentLicensed(PortalObjectsLib.ECNBContentType contentType)
        {
            return _case.IsContentAvailable(contentType);
        }

        public bool IsReportLicensed(PortalObjectsLib.ECNBReportType reportType)
        {
            return _case.IsReportAvailable(reportType);
        }

        /// <summary>
        /// Reports true whenever fetching a transcript enumerator returns without throwing, and
        /// false on any exception; the enumerator is discarded and how many items it holds plays no
        /// part. The other three Has properties follow the same pattern for their own content
        /// types.
        /// </summary>
        public bool HasTranscripts
        {
            get 
            {
                try
                {
                    CNBUtilities.GetEnumerator(_case, ECNBContentType.eCNBTranscriptType);
                    return true;
                }
                catch(Exception)
                {

                }
                return false;
            
            }
        }

        public bool HasDocuments
        {         
            get
            {
                try
                {
                    CNBUtilities.GetEnumerator(_case, ECNBContentType.eCNBDocumentType);
                    return true;
                }
                catch(Exception)
                {

                }
                return false;
            }   
        }

        public bool HasPleadings
        {
            get 
            {
                try
                {
                    CNBUtilities.GetEnumerator(_case, ECNBContentType.eCNBPleadingType);
                    return true;
                }
                    
                catch(Exception)
                {

                }
                return false;
            }
        }

        public bool HasResearch
        {
            get 
            {
                try
                {
                    CNBUtilities.GetEnumerator(_case, ECNBContentType.eCNBResearchType);
                    return true;
                }
                       
                catch(Exception)
                {

                }
                return false;
            }
        }



        // Transcripts
        public CNBTranscripts Transcripts
        {
            get 
            {
                // Created on first read and reused, so a sort applied through SortTranscripts
                // stays in effect for later readers of this property.
                if (_transcripts == null)
                {
                    _transcripts = new CNBTranscripts(_case);
                }
                return _transcripts; 
            }
        }


        /// <summary>
        /// Matches sortType exactly and case-sensitively: "name" and "date" sort ascending and
        /// "reverse" sorts by date descending, while "groups" and any unmatched string leave the
        /// current order as it is. For example, SortTranscripts("reverse") asks the collection to
        /// re-sort by date in descending order.
        /// </summary>
        public CNBTranscripts SortTranscripts(string sortType)
        {
            switch (sortType)
            {
                case "groups":
                    break;
                case "name":
                    // Going through the property rather than the field makes sure the collection
                    // exists before sorting, so the field returned below is set after any matched
                    // case.
                    Transcripts.Sort(ECNBSortingField.eCNBNameSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "date":
                    Transcripts.Sort(ECNBSortingField.eCNBDateSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "reverse":
                    Transcripts.Sort(ECNBSortingField.eCNBDateSortField, ECNBSortingDirection.eCNBDescendingSort);
                    break;
            }
            return _transcripts;
        }


        // Pleadings
        public CNBPleadings Pleadings
        {
            get { 
                if(_pleadings == null)
                {
                    _pleadings = new CNBPleadings(_case);
                }
                return _pleadings;
            }     
        }

        /// <summary>
        /// Uses the same key scheme as SortTranscripts, plus "type" for an ascending type sort;
        /// "author", "recipient" and "groups" fall through with no reordering.
        /// </summary>
        public CNBPleadings SortPleadings(string sortType)
        {
            switch (sortType)
            {
                case "name":
                    Pleadings.Sort(ECNBSortingField.eCNBNameSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "date":
                    Pleadings.Sort(ECNBSortingField.eCNBDateSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "reverse":
                    Pleadings.Sort(ECNBSortingField.eCNBDateSortField, ECNBSortingDirection.eCNBDescendingSort);
                    break;
                case "type":
                    Pleadings.Sort(ECNBSortingField.eCNBTypeSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "author":
                    break;
                case "recipient":
                    break;
                case "groups":
                    break;
            }
            return _pleadings;
        }


        public CNBDocuments Documents
        {
            get 
            {
                if (_documents == null)
                {
                    _documents = new CNBDocuments(_case);
                }
                return _documents; 
            }
        
        }


        /// <summary>
        /// Accepts the same keys as SortPleadings and also "bates", which, like "author",
        /// "recipient" and "groups", leaves the order unchanged.
        /// </summary>
        public CNBDocuments SortDocuments(string sortType)
        {
            switch (sortType)
            {
                case "name":
                    Documents.Sort(ECNBSortingField.eCNBNameSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "date":
                    Documents.Sort(ECNBSortingField.eCNBDateSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "reverse":
                    Documents.Sort(ECNBSortingField.eCNBDateSortField, ECNBSortingDirection.eCNBDescendingSort);
                    break;
                case "type":
                    Documents.Sort(ECNBSortingField.eCNBTypeSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "author":
                    break;
                case "recipient":
                    break;
                case "bates":
                    break;
                case "groups":
                    break;
            }
            return _documents;
        }


        public CNBResearchs Researchs
        {
            get 
            {
                if (_researchs == null)
                {
                    _researchs = new CNBResearchs(_case);
                }
                return _researchs; 
            }
        }


        /// <summary>
        /// Adds "category" for an ascending category sort; "author", "keycite" and "groups" perform
        /// no sort.
        /// </summary>
        public CNBResearchs SortResearchs(string sortType)
        {
            switch (sortType)
            {
                case "name":
                    Researchs.Sort(ECNBSortingField.eCNBNameSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "date":
                    Researchs.Sort(ECNBSortingField.eCNBDateSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "reverse":
                    Researchs.Sort(ECNBSortingField.eCNBDateSortField, ECNBSortingDirection.eCNBDescendingSort);
                    break;
                case "type":
                    Researchs.Sort(ECNBSortingField.eCNBTypeSortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "category":
                    Researchs.Sort(ECNBSortingField.eCNBCategorySortField, ECNBSortingDirection.eCNBAscendingSort);
                    break;
                case "author":
                    break;
                case "keycite":
                    break;
                case "groups":
                    break;
            }
            return _researchs;
        }




    }
}
