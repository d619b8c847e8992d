/*
 * Picks a quick, complete or default proofing implementation from the analyzer mode and
 * configuration. It then runs that implementation's proofing steps in one fixed sequence.
 */
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class Proofer : IProof
	{
        /// <summary>
        /// MODIFY and ENHANCED_OUTLINE share one rule: the quick proofer when the EnhancedOutline
        /// setting is on, otherwise the complete one. GET_TAGS always uses the quick proofer,
        /// REPROCESS_IN_WORD follows the useQuickProof parameter, and every other mode gets the
        /// default proofer.
        /// </summary>
        public Proofer(Document document, AnalyzerMode mode)
        {
            switch (mode)
            {
                case AnalyzerMode.MODIFY:
                case AnalyzerMode.ENHANCED_OUTLINE: //This can be a particular type of modify or a seperate process all together.
                    if (Configuration.Configuration.Instance.EnhancedOutline)
                    {
                        // The break inside the if leaves the switch, so the complete proofer
                        // assignment below is skipped.
                        m_proofer = new QuickProofer(document);
                        break;
                    }
                    m_proofer = new CompleteProofer(document);
                    break;
                case AnalyzerMode.GET_TAGS:
                    m_proofer = new QuickProofer(document);
                    break;
                case AnalyzerMode.REPROCESS_IN_WORD:
                    // The parameter defaults to false, so the complete proofer is used unless
                    // configuration turns quick proofing on.
                    bool useQuickProofer = AnalyzerParameter.GetValue("KMT Processing:useQuickProof", false);
                    if (useQuickProofer)
                    {
                        m_proofer = new QuickProofer(document);
                        break;
                    }
                    m_proofer = new CompleteProofer(document);
                    break;
                default:
                    m_proofer = new DefaultProofer(document);
                    break;
            }
        }

        public void Proof()
        {
            // Does nothing when no proofer is set; otherwise each step runs once per call in the
            // order listed.
            if (m_proofer != null)
            {
                m_proofer.FindGeneralDefinitionReferences();
                m_proofer.FlagIncompletions();
                m_proofer.CreateLabels();
                m_proofer.AddProvisionCrossDocLawReferences();
                m_proofer.AddAttachmentReferences();
                m_proofer.AddAttachTemplateReferences();
                m_proofer.UpdateCrossReferences();
                m_proofer.LinkSectionReferencesToSections();
                m_proofer.LinkDefinedTermsToDefinitions();
                m_proofer.RemoveExcusedOrphans();
                m_proofer.FlagDuplicateOrphans();
                m_proofer.MakeErrorFlags();
                m_proofer.MatchClauses();
                m_proofer.ClearLists();
                m_proofer.AnalyzePhrases();
                m_proofer.SortErrorFlags();
                m_proofer.InsertBookmarks();
                m_proofer.CollectExternalReferences();
            }
        }
        private IProofSequence m_proofer;
    }
}
