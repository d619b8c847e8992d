using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Class        : ProvisionRemover
    /// Description  : Removes non-relevent provisions to the search results.  This provides clenliness for
    /// the document so we can make the search results more precise.
    /// </summary>
    public class ProvisionRemover
    {
        public ProvisionList RemovedProvisions{ get { return m_removedProvisions; } }
       
        public bool TableProvisionEmpty
        {
            get { return isTableProvisionsEmpty; }
        }
        
        public bool ScheduleProvisionEmpty
        {
            get { return isSchedulesProvisionsEmpty; }
        }

        public bool HyperLinkProvisionEmpty
        {
            get { return isHyperLinkProvisionsEmpty; }
        }

        public ProvisionRemover(Document document, ProvisionList provisionList)
        {
            m_document      = document;
            m_provisionList = provisionList;
            m_removedProvisions = document.DeletedProvisions;

            // Initialize member variables with configurable parameters
            m_whiteSpaceNum = AnalyzerParameter.GetValue("Table Identification:WhiteSpaceNum", m_whiteSpaceNum);
            // Builds a run of m_whiteSpaceNum spaces; with the default -1, or 0, the string stays
            // empty and the whitespace table test below is disabled.
            for (int wsIndex = 0; wsIndex < m_whiteSpaceNum; wsIndex++)
            {
                m_whiteSpace += " ";                
            }
        }

        /// <summary>
        /// Removes table provisions and aggregates them in the table list. Removed Schedule Provisions in a temp list.
        /// Then, it also removes everything in the temp list.
        /// </summary>
        public void Remove()
        {
            if (m_document != null && m_provisionList != null && m_provisionList.Count > 0)
            {
                // Each check adds to m_removedProvisions only; nothing leaves m_provisionList
                // until after the loop, so indexes stay valid for the page-position checks.
                for (int index = 0; index < m_provisionList.Count; index++)
                {
                    Provision removeCandidate = m_provisionList[index];
                    RemoveTables(removeCandidate);
                    RemoveListOfSchedules(removeCandidate);
                    RemoveHyperLinkedProvisions(index);
                    RemoveProvisionWithOnlyPageNumbers(removeCandidate);
                }

                // This loop goes through the temp list and removes everything from the main provision list.
                // The temp list is called removed provisions.
                m_provisionList.Remove (RemovedProvisions);
            }
        }

        /// <summary>
        /// If the provision is only page number... it will remove it.
        /// 
        /// Why? page number in the middle of a provision has the potential to dilute a provision search.  We
        /// don't want to remove page numbers period, as they affect our paragraph / page counts.
        /// The jargon list works with this.  Only the Page Number jargon class is in the jargon list.  
        /// 
        /// "- 687 -" 
        /// "* Statute 5007 *"
        /// "The FY 2010 macro-data"
        /// 
        /// Just some examples, really.  This saves memory and these get deleted
        /// anyway
        /// </summary>
        /// <param name="provision">Provision we are checking to see if contains on Page numbers and nothing else in the provision.</param>
        private void RemoveProvisionWithOnlyPageNumbers(Provision provision)
        {
            // A page-number provision is removed only when it has at most one word, is centered
            // and holds page-number jargon; all three are required.
            if ((provision.GetWordCount() <= 1) &&
                (provision.Attributes.Justification == ElementJustification.Center) &&
                provision.ContainsJargon(JargonTypes.TRP_PAGE_NUM))
            {
                m_removedProvisions.Add(provision);
            }
        }
        
        /// <summary>
        /// Removes table provisions and aggregates them in the table list.  This way only text shows in the output.
        /// </summary>
        /// <param name="provision"></param>
        private void RemoveTables(Provision provision)
        {
            if (provision.IsTableProvision)
            {
                // Keep it in if we want to analyze table provisions in the matching modes.
                if (!Configuration.Configuration.Instance.AnalyzeTableProvisions || (AnalyzerMode.StandardMode != Configuration.Configuration.Instance.Mode && (AnalyzerMode.BatchMode != Configuration.Configuration.Instance.Mode)))
                {
                    m_removedProvisions.Add(provision);
                }

                AddTableProvision(provision);
                // Despite its name, this flag is set to true when a table provision was found.
                isTableProvisionsEmpty = true;
            }
            else if ( !provision.IsEmbedded && // Don't wipe out embedded tables
                m_whiteSpaceNum > 0 && 
                   provision.GetElementText().IndexOf(m_whiteSpace) > 0)
            {
                AddTableProvision(provision);
            }

        }

        private void AddTableProvision(Provision provision)
        {
            if (provision != null)
            {
                Element element = new Element();
                element.Provision = provision;
                // Table Highlighting needs accurate locations
                element.Location.CopyFrom(provision.Location);

                element.Location.Type = LocationType.UNKNOWN_ELEMENT;

                m_document.Tables.Add(element);
            }
        }

        /// <summary>
        /// Removes the meaningless provisions that contain list of schedule output.
        /// </summary>
        /// <param name="provision"></param>
        private void RemoveListOfSchedules(Provision provision)
        {
            if (provision.IsInListOfSchedules)
            {
                m_removedProvisions.Add(provision);
                isSchedulesProvisionsEmpty = true;
            }
        }
        /// <summary>
        /// This checks to see if we have short provisions that are likely hyperlinks to a section in a public law.
        /// </summary>
        /// <param name="index"></param>
        private void RemoveHyperLinkedProvisions(int index)
        {
            Provision provision = m_provisionList[index];
            // Short provisions at the top of a page, or header jargon at the top of a page, are
            // removed if they have at most 8 content-bearing words and a hyperlink.
            if (m_provisionList.IsAtTopOfPageShort(index) ||
                (m_provisionList.IsAtTopOfPage(index) && provision.JargonList.ContainsJargonType(JargonTypes.TRP_HEADER))
                )
            {
                // Set the limit to eight instead of 12 because we had some provisions very long hyperlinks 
                // missed at 12
                if (provision.GetContentBearingWordCount() <= 8 && !provision.HyperLinks.IsEmpty)
                {
                    m_removedProvisions.Add(provision);
                    isHyperLinkProvisionsEmpty = true;
                }
            }
        }

        private Document m_document;
        private ProvisionList m_provisionList;
        private ProvisionList m_removedProvisions;
        private bool isTableProvisionsEmpty;
        private bool isSchedulesProvisionsEmpty;
        private bool isHyperLinkProvisionsEmpty;

        private int m_whiteSpaceNum = -1;
        private string m_whiteSpace = string.Empty;
    }
}
