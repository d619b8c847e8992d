/*
 * Turns a flat, input-ordered chain of numbered and unnumbered nodes into a nested numeration
 * tree, then flags suspect numbering. Build is called on the first node of the chain under a root:
 * it gives every node a sequence position, lets a StyleDisambiguator settle ambiguous number
 * styles, and detaches the nodes into a list for DoBuild. DoBuild keeps a stack of open sibling
 * lists and hands finished lists to FindParents, which uses CanBeChildOf to pick a parent. Two
 * repair passes then repeat until nothing changes: ResolveParallelLists nests a later list under
 * an earlier one, and FixNonParallelLists lifts a consecutive first child back to sibling level.
 * FlagNumerationErrors walks the finished tree and records suspect first-of-list nodes on their
 * sub-instrument.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// One entry of the numeration tree: a section number text plus layout facts (left-margin
    /// distance, embedded level, caps, leading text and jargon). The tree code uses these facts to
    /// decide whether the node continues a list, nests under another node or starts a new list.
    /// Siblings are linked through Next and Prev, and nesting goes through Children and Parent.
    /// </summary>
    public class NumerationNode : TreeNode
    {
        #region Constants

        /// <summary>
        /// Base indentation threshold for CanBeChildDueToDlm. A numbered node counts as indented
        /// under a parent only when its DistanceLeftMargin is at least DLM_VARIANCE + 1 larger than
        /// the parent's.
        /// </summary>
        public const int DLM_VARIANCE = 120;

        #endregion

        #region Private Data

        /// <summary>
        /// Numeration marker separate from the text. Yes on two unnumbered nodes lets them pair as
        /// siblings in CanBePostSiblingOf. Special on the earlier node lets any non-embedded node
        /// follow it as a sibling.
        /// </summary>
        private NumerationType m_isNumeration;
        private bool           m_hasCaps;
        private bool           m_hasLeadingJargon;
        private bool           m_hasLeadingText;
        /// <summary>
        /// Distance from the left margin. CanBeChildDueToDlm compares it against a parent's value.
        /// DoBuild compares absolute differences between candidate pre-siblings, but only for
        /// logging and for its early stop.
        /// </summary>
        private int            m_dlm;
        private String         m_sectionJargonText;
        /// <summary>
        /// Zero means the number starts its own line (main numeration, see IsMainNumeration).
        /// Values above zero mean the number sits inside running text. CannotBeChildOf, for
        /// example, never puts a level-0 node under an embedded one.
        /// </summary>
        private int            m_embeddedLevel;
        private bool           m_bIsHeaderSubTitle;
        private bool           m_includeInSecNumText;
        /// <summary>
        /// Owned section number text. Assign it through NodeText so the text's back reference is
        /// kept in step. DoBuild writes the field directly when it strips numbering from table
        /// provisions.
        /// </summary>
        private SectionNumberText m_text;
        
        // Sequence position is set initially to the position of the node in the input, and is
        // always kept up to date to that subsequent actions are easier to debug.  By providing
        // this value, there is an immediate correlation between the logs and the nodes themselves.
        private int            m_sequencePos;
        /// <summary>
        /// Passed to the consecutiveness test in CanBePostSiblingOf when this node is the earlier
        /// node of the pair.
        /// </summary>
        private bool           m_isItemFive;

        // Configurable variables

        private bool  m_checkNumerSequence;
        /// <summary>
        /// DLM tolerance, read from configuration, used by DoBuild. A found pre-sibling whose DLM
        /// differs from the node's by at most this amount, and which has similar section jargon,
        /// stops the search at once.
        /// </summary>
        private int   m_dlmVarianceForConsecutiveParas;
        /// <summary>
        /// When set, FlagNumerationErrorsForOneNode also flags a first-of-list number that has no
        /// numbered node after it in its sibling chain.
        /// </summary>
        private bool  m_flagStrandedFirst;
        /// <summary>
        /// Log-stage switches cached once per node at construction, so the many trace calls during
        /// tree building avoid repeated logger queries.
        /// </summary>
        private bool  m_isShowStepsStageLogged;
        private bool  m_isShowResultStageLogged;
        #endregion

        #region Public Properties

        public NumerationType HasNumeration
        {
            get { return m_isNumeration; }
            set { m_isNumeration = value; }
        }  
                      
        public bool HasLeadingJargon
        {
            get { return m_hasLeadingJargon; }
            set { m_hasLeadingJargon = value; }
        }

        public bool IsItemFive
        {
            get { return m_isItemFive; }
            set { m_isItemFive = value; }
        }

        public bool HasLeadingText
        {
            get { return m_hasLeadingText; }
            set { m_hasLeadingText = value; }
        }

        public bool HasCaps
        {
            get { return m_hasCaps; }
            set { m_hasCaps = value; }
        }

        public bool IsHeaderSubTitle
        {
            get { return m_bIsHeaderSubTitle; }
            set { m_bIsHeaderSubTitle = value; }
        }

        public bool IncludeInSecNumText
        {
            get { return m_includeInSecNumText; }
            set { m_includeInSecNumText = value; }
        }

        /// <summary>
        /// The setter first clears the back reference of the text being replaced, then points the
        /// new text at this node. A text object dropped from this node therefore no longer names it
        /// as its owner. Null is accepted on both sides.
        /// </summary>
        public SectionNumberText NodeText
        {
            get { return m_text; }
            set 
            {
                if (m_text != null)
                {
                    m_text.Node = null;
                }
                m_text = value;
                if (m_text != null)
                {
                    m_text.Node = this;
                }
            }
        }

        /// <summary>
        /// A node whose text is present but not Valid counts as unnumbered everywhere in the tree
        /// logic, just as a node with no text does.
        /// </summary>
        public bool IsNumbered
        {
            get { return (m_text != null && m_text.Valid); }
        }

        /// <summary>
        /// True only for a valid number at embedded level 0, that is, a number starting its own
        /// line rather than sitting inside text.
        /// </summary>
        public bool IsMainNumeration
        {
            get 
            {
                return (IsNumbered && (EmbeddedLevel == 0));
            }
        }

        public int DistanceLeftMargin
        {
            get { return m_dlm; }
            set { m_dlm = value; }
        }

        public int EmbeddedLevel
        {
            get { return m_embeddedLevel; }
            set { m_embeddedLevel = value; }
        }

        public String SectionJargonText
        {
            get { return m_sectionJargonText; }
            set { m_sectionJargonText = value; }
        }

        /// <summary>
        /// Empty and null both count as no jargon here. HaveSimilarSectionJargons, by contrast,
        /// treats an empty string as a real value.
        /// </summary>
        public bool HasSectionJargonText
        {
            get
            {
                return (false == String.IsNullOrEmpty(m_sectionJargonText)); 
            }
        }

        public int SequencePos
        {
            get { return m_sequencePos; }
            set { m_sequencePos = value; }
        }

        /// <summary>
        /// Build sets the root's SequencePos to 0 and the chain's positions to 1 and up.
        /// Constructors start at -1, so a node never placed by Build is not a root. FindParents
        /// relies on this to stop its upward climb.
        /// </summary>
        public bool IsRoot
        {
            get { return (0 == SequencePos); }
        }

        #endregion
            
        #region Constructor And Destructor

        /// <summary>
        /// Each shorter constructor forwards to the seven-argument constructor. The defaults are no
        /// DLM, no caps, no leading jargon or text, NumerationType.None, and inclusion in the
        /// section number text.
        /// </summary>
        public NumerationNode()
            : this(null, 0, false, false, false, NumerationType.None, true)
        {
        }

        public NumerationNode(SectionNumberText aText)
            :this(aText, 0, false, false, false, NumerationType.None, true)
        {
        }

        public NumerationNode(SectionNumberText aText, int aCupDlm)
            : this(aText, aCupDlm, false, false, false, NumerationType.None, true)
        {
        }

        public NumerationNode(SectionNumberText aText, int aCupDlm, bool aHasCaps)
            : this(aText, aCupDlm, aHasCaps, false, false, NumerationType.None, true)
        {
        }

        public NumerationNode(SectionNumberText aText, int aCupDlm, bool aHasCaps,
            bool aHasLeadingJargon)
            : this(aText, aCupDlm, aHasCaps, aHasLeadingJargon, false, NumerationType.None, true)
        {
        }

        /// <summary>
        /// This overload and the next accept a next-node DLM, but they forward only the current
        /// node's DLM to the full constructor.
        /// </summary>
        public NumerationNode(SectionNumberText aText, int aCupDlm, 
            int aNextCupDlm, bool aHasCaps,
            bool aHasLeadingJargon, bool aHasLeadingText)
            : this(aText, aCupDlm, aHasCaps, aHasLeadingJargon, aHasLeadingText, NumerationType.None, true)
        {
        }

        public NumerationNode(SectionNumberText aText, int aCupDlm,
            int aNextCupDlm, bool aHasCaps,
            bool aHasLeadingJargon, bool aHasLeadingText,
            NumerationType aHasNumer)
            : this(aText, aCupDlm, aHasCaps, aHasLeadingJargon, aHasLeadingText, aHasNumer, true)
        {
        }

        /// <summary>
        /// Sets every field, then reads the logging switches and configuration. The text is cleared
        /// first and then assigned through NodeText, so the setter has no earlier text to detach
        /// and only links the new text back to this node.
        /// </summary>
        public NumerationNode(SectionNumberText aText, int aCupDlm, bool aHasCaps,
            bool aHasLeadingJargon, bool aHasLeadingText,
            NumerationType aHasNumer, bool aIncludeInSecNumText)
        {
            m_isNumeration           = aHasNumer;
            m_text                   = null;  // we don't share this text, since we possibly
            m_hasCaps                = aHasCaps; // reassign part styles below when stuff gets ambiguous
            m_hasLeadingJargon       = aHasLeadingJargon;
            m_dlm                    = aCupDlm;
            m_hasLeadingText         = aHasLeadingText;
            m_embeddedLevel          = 0;
            m_includeInSecNumText    = aIncludeInSecNumText;
            m_bIsHeaderSubTitle      = false;
            // -1 marks "not yet placed". Build overwrites it with input-order positions.
            m_sequencePos           =-1;
            m_sectionJargonText      = string.Empty;
            m_isItemFive             = false;

            m_isShowStepsStageLogged =  VALTEBEX.VELROVEX.Analyzer.Logger.Logger.IsStageLogged(LogStage.ShowSteps);
            m_isShowResultStageLogged = VALTEBEX.VELROVEX.Analyzer.Logger.Logger.IsStageLogged(LogStage.ShowResults);
            NodeText = aText;
            InitConfigurableVars();
        }

        /// <summary>
        /// Copies through CopyFrom and then reads the configuration again. The logging switches are
        /// not read here.
        /// </summary>
        public NumerationNode(NumerationNode aSrc)
        {
            CopyFrom(aSrc);
            InitConfigurableVars();
        }

        public void CopyFrom(NumerationNode aSrc)
        {
        }

        #endregion  

        #region Public methods

        /// <summary>
        /// Empties the jargon text before handing off to the base disposal.
        /// </summary>
        public void Dispose()
        {
            m_sectionJargonText = String.Empty;
            base.Dispose();
        }

        /// <summary>
        /// Resets the node's own flags to the constructor defaults after clearing the base tree
        /// state. SequencePos and the section jargon text keep their values.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            m_text                = null;
            m_isNumeration        = NumerationType.None;
            m_hasCaps             = false;
            m_hasLeadingJargon    = false;
            m_dlm                 = 0;
            m_hasLeadingText      = false;
            m_embeddedLevel       = 0;
            m_includeInSecNumText = true;
            m_bIsHeaderSubTitle   = false; 
            m_isItemFive          = false;
        }

        // node increments on next
        // returns true if this node is
        // the next node after this one
        public bool CanBePostSiblingOf(NumerationNode aNode)
        {
            // Checks alpha-digit ambiguity by default. DoBuild uses this form.
            return (CanBePostSiblingOf(aNode, true));
        }

        /// <summary>
        /// Decides whether this node can directly follow node in the same list; node is the earlier
        /// one. The rules run in order, and the first one that applies gives the answer:
        /// unnumbered-after-numbered, paired Yes markers, a Special predecessor, then a full
        /// numbered comparison. Any other pair is not a sibling pair.
        /// </summary>
        public bool CanBePostSiblingOf(NumerationNode node, bool bCheckAlphaDigit)
           {
            // An unnumbered node can never continue a numbered list.
            if (!IsNumbered && node.IsNumbered)
            {
                return false;
            }

            // Two nodes both marked Yes but without a valid number are siblings, unless both are
            // table provisions from different tables.
            if (!IsNumbered && (NumerationType.Yes == HasNumeration)
                && (NumerationType.Yes == node.HasNumeration))
            {
                if (node.Provision.IsTableProvision && Provision.IsTableProvision
                    && node.Provision.TableNumber != Provision.TableNumber)
                {
                    return false;
                }
                return true;
            }

            // After a Special node, only a main-level node (embedded level 0) may follow as a
            // sibling.
            if (NumerationType.Special == node.HasNumeration)
            {
                if (EmbeddedLevel > 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            //15881: Make sure SectionNumbers are consecutive
            if (IsNumbered && node.IsNumbered)
            {
                // The earlier number is passed first, so a pair such as (a) then (b) passes while
                // (a) then (c) fails. The earlier node's IsItemFive flag is passed along to the
                // comparison.
                if (!SectionNumber.SectionNumbersAreConsecutiveForNumeration(
                        node.NodeText, NodeText, true, false, null, bCheckAlphaDigit, true,
                        node.IsItemFive))
                {
                    return false;
                }

                // Can't be a child if this node has higher embedded level
                // than node
                if ((0 == node.EmbeddedLevel) && (0 < EmbeddedLevel))
                {
                    // A line-start number cannot continue a list of embedded numbers, even when
                    // the two numbers are consecutive.
                    return false;
                }
                else if (node.EmbeddedLevel > EmbeddedLevel)
                {
                    // 22385 - Check to make sure that the text being processed
                    // doesn't have punctuated types, of which the punctuation dannot
                    // occur multiple times
                    // In those cases allow it to be a child if the punctuation is the same
                    // An example would be (a)...(z), (aa) each preceded by a newline
                    // in a block list where lowercase is OnlyBeforeAlphaDigit.
                    bool canBeChild = false;
                    // Only single-part, line-start numbers qualify, such as a lone (aa) after an
                    // embedded (z). Both must use the same doubled punctuation, and the earlier
                    // one's first part must be able to start a list. Any other deeper-embedded
                    // predecessor rejects the pair.
                    if (0 == EmbeddedLevel && 1 == NodeText.PartCount && 1 == node.NodeText.PartCount)
                    {
                        SectionNumberPunctuation punctuation = NodeText.Punctuation;
                        if ((punctuation == SectionNumberPunctuation.DoubleParen) ||
                            (punctuation == SectionNumberPunctuation.DoubleBracket))
                        {
                            if ((node.NodeText.Punctuation == NodeText.Punctuation)
                                && node.NodeText.FirstPart.CanStartList()) 
                            {
                                canBeChild = true;
                            }
                        }
                    }

                    return (canBeChild);
                }

                // Reached when both embedded levels are equal, or when both are embedded and this
                // one is at least as deep.
                return true;
            }
            // This node is numbered, and the earlier node is neither numbered nor Special.
            return false;
        }

        public String GetText()
        {
            if (m_text != null)
            {
                return (m_text.GetText());
            }
            return string.Empty;
        }

        /// <summary>
        /// The callback returns true on every path. It looks only at nodes that begin a sibling
        /// chain and carry a number.
        /// </summary>
        public void FlagNumerationErrors()
        {
            // Need to flag possible numeration errors
            // Traverse the tree, and for each each prov
            // that has prevSib null but is numbered
            // If it can't be found in LeadingJargonList
            // flag it
            Traverse(FlagNumerationErrorsForOneNode, true /*movedown*/);
        }

        /// <summary>
        /// Null on both sides, or equal text ignoring case, counts as similar; "Article" and
        /// "ARTICLE" match. Constructors set the jargon to an empty string rather than null, so two
        /// empty values match, while empty against "Section" compares as different text.
        /// </summary>
        public bool HaveSimilarSectionJargons(NumerationNode other)
        {
            //if this one has section jargon text, the other
            //has to match
            if (SectionJargonText != null)
            {
                // This side has jargon, so a null on the other side is a mismatch.
                if (other.SectionJargonText == null)
                {
                    return false;
                }
                else {
                return string.Compare(SectionJargonText, other.SectionJargonText,
                    StringComparison.OrdinalIgnoreCase) == 0;
                }

            //else if other has section jargon text and this one doesn't, 
            //they're not similar
            }
            else if (other.SectionJargonText != null)
            {
                // Only the other side has jargon.
                return false;
            }
            //ok, neither have section jargon
            else
            {
                // Neither side has jargon, so there is nothing to disagree on.
                return true;
            }
        }
        
        // returns true, if it really is a NumerationNode
        // tree, false if something goes wrong (for example,
        // cannot find second part of conjunction- "(a)(i) and (ii)"
        // second (ii) cannot be in range a->z not aa).
        public bool Build()
        {
            // With an empty known list, the prefix test in ResolveParallelList finds no match.
            // Only the header, notes, DLM and style rules can then nest lists.
            SectionNumberTextList knownSecNums = new SectionNumberTextList();
            return this.Build(knownSecNums);
        }

        /// <summary>
        /// Must be called on the first node of a chain whose Parent is the numeration root. Runs
        /// style disambiguation, the stack-based build and both repair loops, checking sequence
        /// integrity between stages. Returns true on every path. The caller's known list feeds the
        /// prefix test in ResolveParallelLists.
        /// </summary>
        public bool Build(SectionNumberTextList aKnownSecNums)
        {
            // The parent is cast without a check, so a missing parent fails at the first use of
            // numerationRoot.
            NumerationNode numerationRoot = (NumerationNode)Parent;
            if (m_isShowResultStageLogged)
            {
                Logger.Logger.LogStage(LogStage.ShowResults, "=======================================");
                Logger.Logger.LogStage(LogStage.ShowResults, "numeration input:");
                numerationRoot.PrintHierarchy();
            }
            // Position 0 makes the root answer true to IsRoot, which FindParents uses as its stop
            // and fallback marker.
            numerationRoot.SequencePos = 0;
            
            // Positions follow input order starting at 1. With three nodes they are 1, 2 and 3,
            // and nodeCount ends at 4, which counts the root as well.
            int nodeCount = 1;
            // first, gather the data into a list
            SectionNumberTextList knownSecNums = new SectionNumberTextList();
            // Walks the Next chain, so only nodes linked after this one take part. Unnumbered
            // nodes get a position but add nothing to the list of known texts.
            NumerationNode nn;
            for (nn = this; nn != null; nn = (NumerationNode)nn.Next)
            {
                nn.SequencePos = nodeCount;
                nodeCount++;
                
                //15891
                if (nn.NodeText != null)
                {
                    knownSecNums.Add(nn.NodeText);
                }
            }

            CheckIntegrity(numerationRoot, nodeCount, "before disambiguateStyles");

            // disambiguate input nodes
            StyleDisambiguator disambiguator = new StyleDisambiguator(knownSecNums);
            // Works on the gathered text objects, so any style the disambiguator reassigns is seen
            // by the nodes that own those texts.
            disambiguator.DisambiguateStyles();
            // Only the list is emptied. The node texts stay attached to their nodes.
            knownSecNums.Clear();

            if (Logger.Logger.IsStageLogged(LogStage.ShowDisambiguatedStyles))
            {
                Logger.Logger.LogStage(LogStage.ShowDisambiguatedStyles, "***************************************");
                Logger.Logger.LogStage(LogStage.ShowDisambiguatedStyles, "numeration input (after styles disambiguated):");
                numerationRoot.PrintHierarchy();
            }

            CheckIntegrity(numerationRoot, nodeCount, "after disambiguateStyles");

            // The loop always takes index 0 and relies on Orphanize removing that child from the
            // root; otherwise ChildCount would never fall. The provision list keeps input order,
            // and each child must be a Provision or the cast throws.
            ProvisionList provisionList = new ProvisionList();
            while (numerationRoot.ChildCount > 0)
            {
                TreeNode child = numerationRoot.Children[0];
                child.Orphanize();
                provisionList.Add((Provision)child);
            }
                
            // The root is passed as the default parent for lists that find no better home.
            DoBuild(numerationRoot, provisionList);

            if (m_isShowResultStageLogged)
            {
                Logger.Logger.LogStage(LogStage.ShowResults, "=======================================");
                Logger.Logger.LogStage(LogStage.ShowResults, "built hierarchy:");
                numerationRoot.PrintHierarchy();
            }

            CheckIntegrity(numerationRoot, nodeCount, "after build");
            
            int resolvePass = 1;
            // Each pass moves at most one list and returns true after a move. The loop repeats
            // until a pass changes nothing, checking integrity after every change.
            while (numerationRoot.ResolveParallelLists(aKnownSecNums))
            {
                if (m_isShowResultStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowResults, "resolved parallel lists:");
                    numerationRoot.PrintHierarchy();
                }
                
                String locationPart = "after resolveParallelLists, pass " + resolvePass;
                CheckIntegrity(numerationRoot, nodeCount, locationPart);
                resolvePass++;
            }

            resolvePass = 1;
            // Same one-change-per-pass pattern, run only after parallel lists are settled.
            while (numerationRoot.FixNonParallelLists())
            {
                if (m_isShowResultStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowResults, "fixed non-parallel lists:");
                    numerationRoot.PrintHierarchy();
                }

                String locationPart = "after fixNonParallelLists, pass " + resolvePass; 
                CheckIntegrity(numerationRoot, nodeCount, locationPart);
                resolvePass++;
            }

            // Every structural rejection is absorbed inside the stages, so Build reports true on
            // every path.
            return true;
        }

        // node increments on next
        // b/c of how we make it, it is an acceptable child in
        // only one way- the topmost sibling of parent with        
        // same emb level.  
        // the lastSib is the most immediate ancestor
        public bool CanBeChildOf(NumerationNode parent)
        {
            // Decides whether this node, the head of a finished list, may be nested under parent.
            // The tests run in order and the first decisive one wins. Each exit logs its yes or no
            // through TraceChildResult.
            if (m_isShowStepsStageLogged)
            {
                Logger.Logger.LogStage(LogStage.ShowSteps, "      can be child of node:");
                int indent = 8;
                parent.PrintHierarchy(ref indent);
                Logger.Logger.LogStage(LogStage.ShowSteps, "      ? ");
            }
            bool isChild = false;
            // Hard exclusions come first, so no later rule can nest a line-start number under an
            // embedded one or attach an embedded number from another paragraph.
            if(CannotBeChildOf(parent))
            {
                if(m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowSteps, "(cannot be child)");
                }
                TraceChildResult(isChild);
                return isChild;
            }
            
            // Leading jargon before the number is enough, once the hard exclusions have passed.
            if(HasLeadingJargon)
            {
                isChild = true;
                TraceChildResult(isChild);
                return isChild;
            }

            // For an unnumbered node the DLM variance is 0, so equal indentation counts. A parent
            // at DLM 100 accepts an unnumbered node at 100 unless both are table provisions.
            if(!IsNumbered && CanBeChildDueToDlm(parent))
            {
                isChild = true;
                TraceChildResult(isChild);
                return isChild;
            }

            // Steps back from parent over unnumbered nodes to the nearest numbered one, whose
            // embedded level and position drive the sentence tests.
            NumerationNode lastSib = FirstNumberedNodeAtOrBefore(parent);
            if(lastSib != null)
            {
                int embedLevel = lastSib.EmbeddedLevel;
                
                Point ourStart = Location.Start;
                Point theirStart = lastSib.Location.Start;
                // Paragraph equality is tested between this node and parent, while the level
                // comparison uses the numbered node found before the parent.
                if (AreInSameParagraph(this, parent) && (embedLevel < EmbeddedLevel))
                {
                    // The flag starts true when the numbered node's sentence offset is lower than
                    // this node's. Otherwise a semicolon found at any word distance from 0 to
                    // wordOffset - 1 from the parent's start sets it. A zero or negative offset
                    // skips the scan.
                    bool bInSameSentence = theirStart.OffsetSentence < ourStart.OffsetSentence;
                    if(!bInSameSentence)
                    {
                        int wordOffset = ourStart.OffsetWord - theirStart.OffsetWord;
                        for(int j=0;j<wordOffset;j++)
                        {
                            if(parent.HasWordAtDistance(";", j, LocPointType.locPointStart))
                            {
                                bInSameSentence = true;
                                break;
                            }
                        }
                    }
                    if(bInSameSentence)
                    {
                        // When the flag is set, the answer is true only if the first node of the
                        // parent's chain or the numbered predecessor starts a sentence.
                        NumerationNode firstSib = (NumerationNode)parent.GetFirstSibling();
                        Point firstStart = firstSib.Location.Start;
                        bool ourStartsSentence = ourStart.StartsSentence;
                        bool theirStartsSentence = theirStart.StartsSentence;
                        bool firstStartsSentence = firstStart.StartsSentence;
                        isChild = CanBeChildWhenInDifferentSentences(
                            firstStartsSentence, theirStartsSentence, ourStartsSentence);
                        TraceChildResult(isChild);
                        return isChild;
                    }
                    else
                    {
                        // Same paragraph, deeper embedding and no sentence or semicolon link means
                        // the number is nested text, so it becomes a child.
                        isChild = true;
                        TraceChildResult(isChild);
                        return isChild;
                    }
                }

                // Two embedded numbers that failed the same-paragraph test nest only under a
                // header subtitle.
                if((0 != embedLevel) && (0 != EmbeddedLevel))
                {
                    isChild = parent.IsHeaderSubTitle;
                    TraceChildResult(isChild);
                    return isChild;
                }
            }

            // Unnumbered nodes that reached this point, past the DLM rule, also nest only under a
            // header subtitle.
            if (!IsNumbered)
            {
                isChild = parent.IsHeaderSubTitle;
                TraceChildResult(isChild);
                return isChild;
            }

            // An unnumbered parent marked Yes accepts a numbered child.
            if (!parent.IsNumbered && (NumerationType.Yes == parent.HasNumeration))
            {
                isChild = true;
                TraceChildResult(isChild);
                return isChild;
            }

            // A number-level rule from SectionNumberText can force nesting regardless of layout.
            if (parent.IsNumbered && NodeText.MustBeChildOf(parent.NodeText, 0))
            {
                isChild = true;
                TraceChildResult(isChild);
                return isChild;
            }
            
            // For numbered nodes the full variance applies, so the node must sit at least
            // DLM_VARIANCE + 1 right of the parent.
            if (CanBeChildDueToDlm(parent))
            {
                isChild = true;
                TraceChildResult(isChild);
                return isChild;
            }

            // An embedded number in the same paragraph as an unnumbered line-start parent belongs
            // to that parent's text.
            if (!parent.IsNumbered && (EmbeddedLevel> 0) && 
                (0 == parent.EmbeddedLevel) && AreInSameParagraph(this, parent))
            {
                isChild = true;
                TraceChildResult(isChild);
                return isChild;
            }

            isChild = false;
            TraceChildResult(isChild);
            return isChild;
        }
        /// <summary>
        /// Example: a line-start number (level 0) under an embedded parent (level 2) is excluded.
        /// An embedded node at level 1 is excluded unless it starts in the parent's paragraph.
        /// </summary>
        public bool CannotBeChildOf(NumerationNode parent)
        {
            if ( EmbeddedLevel==0 && parent.EmbeddedLevel > 0)
            {
                return true;
            }
            return (EmbeddedLevel > 0 && !AreInSameParagraph(this, parent));
        }

        /// <summary>
        /// Compares this node's left-margin distance with the parent's, allowing equal indentation
        /// only for unnumbered nodes. Two table provisions never nest through DLM.
        /// </summary>
        public bool CanBeChildDueToDlm(NumerationNode aParent)
        {
            int variance = DLM_VARIANCE + 1; // weird italics thing -> sometimes diff is == to 120
            
            // Unnumbered continuation text may sit at the same indent as its parent.
            if(!IsNumbered)
            {
                variance = 0;
            }
            
            // Worked case with parent DLM 200: a numbered node needs at least 321, so 320 fails
            // and 321 passes. An unnumbered node needs only 200.
            if (DistanceLeftMargin >=
                (aParent.DistanceLeftMargin + variance))
            {
                if(this.Provision.IsTableProvision
                    && aParent.Provision.IsTableProvision)
                {
                    return (false);
                }

                return (true);
            }
            return (false);
        }

        /// <summary>
        /// True when the list head or the previous numbered node begins a sentence. The current
        /// node's flag does not change the result.
        /// </summary>
        public bool CanBeChildWhenInDifferentSentences(bool bHeadStartsSentence, bool bPrevStartsSentence, bool bCurrentStartsSentence)
        {
            return (bHeadStartsSentence || bPrevStartsSentence);
        }

        /// <summary>
        /// Starts the dump at indent 0. The visible nesting comes from Indent, which adds four
        /// spaces per tree depth.
        /// </summary>
        public void PrintHierarchy()
        {
            int indent = 0;
            PrintHierarchy(ref indent);
        }

        /// <summary>
        /// Logs this node, then its subtree, then the rest of its sibling chain, recursing through
        /// Next. The indent is passed by reference but not changed here.
        /// </summary>
        public void PrintHierarchy(ref int aIndent)
        {
            string outputText = Indent(aIndent) + ToString();
            Logger.Logger.LogStage(LogStage.ShowResults, outputText);
            for (int i = 0; i < ChildCount; i++)
            {
                ((NumerationNode)Children[i]).PrintHierarchy(ref aIndent);
            }
            // Following siblings are printed by recursion, so one call dumps the whole chain that
            // starts at this node.
            if (Next != null)
            {
                ((NumerationNode)Next).PrintHierarchy(ref aIndent);
            }
        }

        /// <summary>
        /// Prints the stack from top (the last index) down to the bottom, each entry with its whole
        /// sibling chain. Entries print only when their own node has step logging on.
        /// </summary>
        public void ShowStack(NumerationNodeStack nodeStack)
        {
            if (nodeStack.Count == 0)
            {
                if (m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowSteps, "  stack empty");
                }
            }
            else
            {
                if (m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowSteps, "  stack:");
                }
                int indent = 8;
                for (int i = nodeStack.Count - 1; i >= 0; i--)
                {
                    NumerationNode node = nodeStack[i];
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.ShowSteps, "    [{0}]:", i.ToString());
                    }
                    node.PrintHierarchy(ref indent);
                }
            }
        }

        /// <summary>
        /// Space count is aIndent + depth * 4 - 2. With indent 8 at depth 1 that gives 10 spaces.
        /// At indent 0 and depth 0 the count is -2, and because the loop compares a uint with an
        /// int, both widen to long, no spaces are added and the result is empty.
        /// </summary>
        public string Indent(int aIndent)
        {
            StringBuilder sb = new StringBuilder();
            int numSpaces = aIndent + ((int)(GetDepth() * 4)) - 2;
            for (uint i = 0; i < numSpaces; i++)
            {
                sb.Append(' ');
            }
            return sb.ToString();
        }

        /// <summary>
        /// One-line debug form: optional jargon, the text's own string form or "(null)", the
        /// numeration type name, then DLM, embed level and paragraph when each is non-zero. A
        /// trailing " *" marks a node with no previous sibling, that is, the head of a list.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (!String.IsNullOrEmpty(m_sectionJargonText))
            {
                sb.Append(m_sectionJargonText);
                sb.Append(' ');
            }
            if (m_text != null)
            {
                sb.Append(m_text);
            }
            else
            {
                sb.Append("(null)");
            }
            sb.Append(' ');
            sb.Append(Enum.GetName(typeof(NumerationType), HasNumeration));
            if (m_dlm != 0)
            {
                sb.Append(" (dlm ");
                sb.Append(m_dlm);
                sb.Append(")");
            }
            if (m_embeddedLevel != 0)
            {
                sb.Append(" (embed ");
                sb.Append(m_embeddedLevel);
                sb.Append(")");
            }
            if (Location.Start.OffsetParagraph != 0)
            {
                sb.Append(" (para ");
                sb.Append(Location.Start.OffsetParagraph);
                sb.Append(")");
            }
            if (Prev == null)
            {
                sb.Append(" *");
            }
            return sb.ToString();
        }

        /// <summary>
        /// this is what you want to call
        /// </summary>
        public virtual bool GetWholeSecNum(out SectionNumberText aResult, bool aUnnumberedIsEmpty)
        {
            // Defaults to including every ancestor number.
            return GetWholeSecNum(out aResult, aUnnumberedIsEmpty, false);
        }

        /// <summary>
        /// Treats an unnumbered node as having no whole number.
        /// </summary>
        public virtual bool GetWholeSecNum(out SectionNumberText aResult)
        {
            return GetWholeSecNum(out aResult, true, false);
        }

        /// <summary>
        /// Builds the full hierarchical number by walking Parent links upward and collecting each
        /// valid text, skipping unnumbered ancestors. The outermost number is copied and each inner
        /// one merged in, so (i) under (a) under 1 yields 1 merged with (a) and then (i). Returns
        /// false with a null result when nothing is collected. The last flag is not consulted.
        /// </summary>
        public virtual bool GetWholeSecNum(out SectionNumberText result, bool aUnnumberedIsEmpty, bool onlyIncludedNumeration)
        {
            result = null;
            NumerationNode ourNode = this;
            // When aUnnumberedIsEmpty is false, an unnumbered node still gets its ancestors'
            // combined number.
            if (aUnnumberedIsEmpty && !IsNumbered)
            {
                return false;
            }
            SectionNumberTextList listOfSecNums = new SectionNumberTextList();
            // Parent is cast to NumerationNode, so every ancestor up to the top must be one. A
            // null parent ends the walk.
            while (ourNode != null)
            {
                if (ourNode.NodeText != null && ourNode.NodeText.Valid)
                {
                    listOfSecNums.Add(ourNode.NodeText);
                }
                ourNode = (NumerationNode)ourNode.Parent;
            }

            // Happens when no node on the path, including this one, has a valid text.
            if (listOfSecNums.IsEmpty)
            {
                return false;
            }

            // The list runs from this node up to the outermost ancestor; the merge starts from a
            // copy of the outermost number and then adds each inner one, so the ancestor's own
            // text object stays as it is.
            result = new SectionNumberText(listOfSecNums.Tail);
            // The first merge takes the entry just below the tail, the next outer number, and the
            // loop works inward to index 0, this node's own text.
            for (int i = listOfSecNums.UpperBound - 1; i >= 0; --i)
            {
                result.Merge(listOfSecNums[i], 1);
            }
            
            listOfSecNums.Clear();
            return true;
        }

        public string GetWholeSecNumText(bool aUnnumberedIsEmpty)
        {
            return GetWholeSecNumText(aUnnumberedIsEmpty, false);
        }

        public string GetWholeSecNumText()
        {
            return (GetWholeSecNumText(true, false));
        }

        /// <summary>
        /// Empty string both for an unnumbered node under the flag and for a path with no valid
        /// numbers, so the caller cannot tell these cases apart.
        /// </summary>
        public string GetWholeSecNumText(bool aUnnumberedIsEmpty, bool aOnlyIncludedNumeration)
        {
            if (aUnnumberedIsEmpty && !IsNumbered)
            {
                return String.Empty;
            }
            SectionNumberText secNum;
            if (GetWholeSecNum(out secNum, aUnnumberedIsEmpty, aOnlyIncludedNumeration))
            {
                return (secNum.GetText());
            }
            else
            {
                return String.Empty;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Writes the yes or no result of a CanBeChildOf step when step logging is on.
        /// </summary>
        private void TraceChildResult(bool isChild)
        {
            string txt = "no";
            if (isChild)
            {
                txt = "yes";
            }

            if (m_isShowStepsStageLogged)
            {
                Logger.Logger.LogStage(LogStage.ShowSteps, txt);
            }
      
        }

        /// <summary>
        /// Reads the singleton configuration each time it is called, so every node reflects the
        /// settings current at its construction.
        /// </summary>
        private void InitConfigurableVars()
        {
            Configuration.Configuration config = Configuration.Configuration.Instance;
            m_checkNumerSequence               =  config.DocumentAnalysis_checkNumerSequence;
            m_dlmVarianceForConsecutiveParas   =  config.DocumentAnalysis_DlmConsecutiveParaVariance;
            m_flagStrandedFirst                = config.DocumentAnalysis_FlagStrandedFirst;
        }

        /// <summary>
        /// Active only when the checkNumerSequence setting is on. Flattens the tree under parent
        /// and compares each node's SequencePos with its index in Flatten's order. A mismatch means
        /// a stage moved a node out of input order, and a line naming the stage, the number and
        /// both positions is collected.
        /// </summary>
        private void CheckIntegrity(NumerationNode parent, int nodeCount, string action)
        {
            if (m_checkNumerSequence)
            {
                TreeNodeList nodes = new TreeNodeList();
                // The root sits at index 0 and Build gave it SequencePos 0, so an unchanged tree
                // matches index for index.
                parent.Flatten(nodes);

                StringBuilder checkResult = new StringBuilder();
                for (int i = 0; i < nodes.Count; i++)
                {
                    NumerationNode node = (NumerationNode)nodes[i];
                    // Numbered nodes are reported by their text, unnumbered ones as
                    // "<unnumbered>".
                    if (node.SequencePos != i)
                    {
                        checkResult.AppendLine(action);
                        if (node.NodeText != null)
                        {
                            checkResult.Append(node.NodeText.GetText());
                        }
                        else
                        {
                            checkResult.Append("<unnumbered>");
                        }
                        checkResult.Append(" - pos changed from ");
                        checkResult.Append(node.SequencePos.ToString());
                        checkResult.Append(" to ");
                        checkResult.Append(i.ToString());
                    }
                }
                nodes.Clear();

                if (checkResult.Length > 0)
                {
                    string what = "Internal error: node(s) out of sequence, please contact vendor.";
                    what += checkResult.ToString();
                }
            }
        }

        /// <summary>
        /// Places each provision in input order using a stack of open sibling lists. A node that
        /// can follow an open list is appended to it; any lists stacked above that one are first
        /// given parents and popped. A node with no pre-sibling opens a new list. At the end, every
        /// list still on the stack goes to FindParents, with parentNode as the fallback.
        /// </summary>
        private void DoBuild(NumerationNode parentNode, ProvisionList provisionList)
        {
            if (m_isShowStepsStageLogged)
            {
                Logger.Logger.LogStage(LogStage.ShowSteps, "-------------------------");
                Logger.Logger.LogStageFormat(LogStage.ShowSteps, "{0} nodes", provisionList.Count);
            }

            // Each stack entry is a list, represented by a node whose GetLastSibling gives the
            // current end of that list.
            NumerationNodeStack nodeStack = new NumerationNodeStack();
            int nodeIndex = 0;
            foreach (NumerationNode node in provisionList)
            {
                if (m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.ShowSteps, "node {0}:", nodeIndex.ToString());
                    int indent = 8;
                    node.PrintHierarchy(ref indent);
                    ShowStack(nodeStack);
                }
                nodeIndex++;

                // In data-correction modes with table analysis on, most table provisions lose
                // their numbering and become separate one-node lists. Those nodes skip the
                // pre-sibling search and take part only in parent finding.
                if (Configuration.Configuration.Instance.AnalyzeTableProvisions)
                {
                    if (AnalyzerMode.DataCorrection == Configuration.Configuration.Instance.Mode
                        || AnalyzerMode.DataCorrectionSim == Configuration.Configuration.Instance.Mode)
                    {
                        // Unpunctuated table numbers: only the cell-1 case with a single Article
                        // jargon keeps its number and continues to the normal search.
                        if (node.Provision.IsTableProvision && node.NodeText != null
                                                    && !node.NodeText.IsPunctuated())
                        {
                            if (1 == node.Provision.CellNumber 
                                && node.Provision.JargonList.Count == 1 
                                && node.Provision.JargonList.ContainsJargonType(JargonTypes.Article))
                            {
                                // This is a table "ARTICLE I" with the number & jargon in Cell 1
                                // and Title text in Cell 2
                            }
                            else
                            {
                                // All other table provisions should be in a flat list with no
                                // hierarchy.
                                node.m_text = null;
                                // The field is cleared directly, so the node is now unnumbered for
                                // all later tests.
                                nodeStack.Push(node);
                                continue;
                            }
                        }
                        else if (node.Provision.IsTableProvision && node.NodeText != null
                                                 && node.NodeText.IsPunctuated() 
                                                 && node.NodeText.Punctuation != SectionNumberPunctuation.DoubleParen 
                                                 && node.NodeText.LastPart.Punctuation != SectionNumberPunctuation.RightDot
                                                 && node.NodeText.LastPart.Punctuation != SectionNumberPunctuation.RightParen)
                        {
                            // Table Provisions that are punctuated differently than the standard
                            // punctuations (expect (1)) should be in a flat list with no hierarchy.
                            node.m_text = null;
                            // Punctuated numbers keep their hierarchy only with doubled
                            // parentheses or a last part ending in a right dot or right
                            // parenthesis.
                            nodeStack.Push(node);
                            continue;
                        }
                        else if (node.Provision.IsTableProvision
                                 && node.Provision.JargonList.ContainsJargonType(JargonTypes.ComplexTable))
                        {
                            // Compound tables have their own semaphore structure
                            // and should not be put into a flat list
                            node.m_text = null;
                            // Reached by any table provision with the ComplexTable jargon that the
                            // two branches above did not take, which includes table provisions
                            // without text.
                            nodeStack.Push(node);
                            continue;
                        }
                    }
                }

                // Best pre-sibling found so far and the stack index of its list; -1 means none
                // yet.
                NumerationNode lastFoundNode = null;
                int lastFoundIndex = -1;
                // iterate backwards through nodeStack then through a provision.
                for (int i = nodeStack.Count - 1; i >= 0; --i)
                {
                    // Searches from the most recent list down to the oldest, so nearer lists are
                    // tried first.
                    NumerationNode frameNode = nodeStack[i];
                    // Only the current end of each list is a candidate predecessor.
                    NumerationNode lastProvision = (NumerationNode)frameNode.GetLastSibling();

                    // When we encounter 'AMENDMENTS TO <> ON PAGE HEADERS implicitely
                    // we want to discontinue this behaviour of nesting our previous provisions under
                    // the page headers.
                    if (false == frameNode.Provision.IsTableProvision &&  
                        (frameNode.Provision.IsInstrumentTitleText(JargonType.PageHeaderJargon)) &&
                         frameNode.NodeText == null &&
                         frameNode.IsHeaderSubTitle &&
                         frameNode.Provision.IsJustified &&
                        (provisionList.IndexOf(frameNode.Provision) != -1) &&
                        provisionList.IsAtTopOfPage(provisionList.IndexOf(frameNode.Provision)))
                    {
                        // A justified page-header subtitle at the top of a page is a barrier.
                        // Lists below it on the stack are not searched, so nothing after it
                        // continues a list opened before the header.
                        break;
                    }

                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.ShowSteps, "  {0} is pre-sibling? ", i.ToString());
                    }
                    // The node must be able to follow the list end directly.
                    if (node.CanBePostSiblingOf(lastProvision))
                    {
                        if (Configuration.Configuration.Instance.AnalyzeTableProvisions &&
                            (AnalyzerMode.DataCorrection == Configuration.Configuration.Instance.Mode ||
                            AnalyzerMode.DataCorrectionSim == Configuration.Configuration.Instance.Mode))
                        {
                            // a table provision can only be a post-sibling of a table provision
                            // and vice versa
                            if ((lastProvision.Provision.IsTableProvision && !node.Provision.IsTableProvision) ||
                                (!lastProvision.Provision.IsTableProvision && node.Provision.IsTableProvision))
                            {
                                // Mixing table and non-table provisions in one list is refused,
                                // and the search moves on to the next older list.
                                continue;
                            }
                        }

                        if (m_isShowStepsStageLogged)
                        {
                            Logger.Logger.LogStage(LogStage.ShowSteps, "yes");
                        }

                        // Fetched again because the variable is set to null below when a candidate
                        // is rejected.
                        lastProvision = (NumerationNode)frameNode.GetLastSibling();
                        // Absolute indentation gap. For example, a list end at DLM 240 and a node
                        // at 200 give 40.
                        int lastDlm = Math.Abs(
                            lastProvision.DistanceLeftMargin - node.DistanceLeftMargin);
                        // Both branches below take the new candidate under one condition: it
                        // shares section jargon with the node while the best so far does not. The
                        // DLM comparison decides only which log line is written, so among
                        // jargon-equal candidates the most recent list wins.
                        if (null != lastFoundNode)
                        {
                            int bestDlm = Math.Abs(lastFoundNode.DistanceLeftMargin - node.DistanceLeftMargin);
                            if (m_isShowStepsStageLogged)
                            {
                                Logger.Logger.LogStageFormat(LogStage.ShowSteps,
                                    "    dlm diff to best pre-sibling so far: {0}", bestDlm.ToString());
                                Logger.Logger.LogStageFormat(LogStage.ShowSteps,
                                    "    dlm diff to newly found pre-sibling: {0}", lastDlm.ToString());
                            }
                            // Take the new node only if its DLM is sufficiently better, or
                            // if the best so far doesn't have the same section jargon and it
                            // does.
                            bool takeNewNode = false;
                            // Worked case with variance 30: best gap 100 and new gap 40 give 70 <
                            // 100, which counts as better by DLM, but the candidate is still taken
                            // only under the jargon rule.
                            if (lastDlm + m_dlmVarianceForConsecutiveParas < bestDlm)
                            {
                                if (!lastProvision.HaveSimilarSectionJargons(node))
                                {
                                    if (m_isShowStepsStageLogged)
                                    {
                                        Logger.Logger.LogStage(LogStage.ShowSteps,
                                            "    dlm diff is better but section jargons are not similar");
                                    }
                                }
                                else if (!lastFoundNode.HaveSimilarSectionJargons(node))
                                {
                                    takeNewNode = true;
                                }
                            }
                            else if (!lastFoundNode.HaveSimilarSectionJargons(node) && 
                                lastProvision.HaveSimilarSectionJargons(node))
                            {
                                // This is a handling for the case where two table ARTICLE's
                                // under a main ARTICLE have no dlm but the fact that one is
                                // for Article V and the other is for Article VI, we need to 
                                // make sure they appropriately are put into their parents.
                                takeNewNode = true;
                                if (m_isShowStepsStageLogged)
                                {
                                    Logger.Logger.LogStage(LogStage.ShowSteps, "    dlm diff is not better but section jargons are more similar");
                                }
                            }
                            // Keeping the previous best is signalled by clearing lastProvision.
                            if (!takeNewNode)
                            {
                                if (m_isShowStepsStageLogged)
                                {
                                    Logger.Logger.LogStage(LogStage.ShowSteps, "  best pre-sibling is still best");
                                }
                                // Null skips the update and the early-stop test below.
                                lastProvision = null;
                            }
                        }
                        if (null != lastProvision)
                        {
                            if (m_isShowStepsStageLogged)
                            {
                                Logger.Logger.LogStage(LogStage.ShowSteps, "  new best pre-sibling");
                            }
                            // The index marks which list the node joins. Every list above it on
                            // the stack must be closed.
                            lastFoundNode = lastProvision;
                            lastFoundIndex = i;
                            // With variance 30, a gap of 20 and similar jargon stop the search,
                            // and older lists are not examined.
                            if (lastDlm <= m_dlmVarianceForConsecutiveParas &&
                                lastFoundNode.HaveSimilarSectionJargons(node))
                            {
                                if (m_isShowStepsStageLogged)
                                {
                                    Logger.Logger.LogStage(LogStage.ShowSteps, "  best possible pre-sibling");
                                }
                                break; // found a pretty good one, no point in looking anymore
                            }
                        }
                    }
                    else if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.ShowSteps, "no");
                    }
                }

                // No list can take the node, so it opens a new list on top of the stack.
                if (null == lastFoundNode)
                {
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.ShowSteps, "  no valid pre-sibling found");
                        Logger.Logger.LogStage(LogStage.ShowSteps, "  push node onto stack");
                    }
                    nodeStack.Push(node);
                }
                else
                {
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.ShowSteps, "  found a best pre-sibling");
                    }
                    // Lists stacked above the chosen one are finished and need parents before the
                    // node is appended. Their fallback parent is the chosen list end.
                    FindParents(nodeStack, lastFoundIndex + 1, nodeStack.Count - 1, lastFoundNode);
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.ShowSteps, "  place node after best pre-sibling's last post-sibling");                        
                    }
                    // The selection loop already skipped table and non-table mismatches in these
                    // modes, so for any node found there this test holds and the node is appended.
                    if (Configuration.Configuration.Instance.AnalyzeTableProvisions &&
                        (AnalyzerMode.DataCorrection == Configuration.Configuration.Instance.Mode
                        || AnalyzerMode.DataCorrectionSim == Configuration.Configuration.Instance.Mode))
                    {
                        // a table provision can only be a post-sibling of a table provision
                        // and vice versa
                        if ((lastFoundNode.Provision.IsTableProvision &&
                            node.Provision.IsTableProvision) ||
                            (!lastFoundNode.Provision.IsTableProvision &&
                            !node.Provision.IsTableProvision) )
                        {
                            lastFoundNode.GetLastSibling().SetNext(node);
                         }
                    }
                    else
                    {
                        lastFoundNode.GetLastSibling().SetNext(node);
                    }
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.ShowSteps, "  pop all from stack above {0}", lastFoundIndex.ToString());
                    }
                    // After popping, the chosen list is on top of the stack, ending with the node
                    // just appended.
                    while (nodeStack.Count > (lastFoundIndex + 1))
                    {
                        nodeStack.Pop();
                    }
                }
            }

            // at this point, the stack contains the top-level lists.  these may have trailing
            // nodes.  we need to find parents for them.
            if (m_isShowStepsStageLogged)
            {
                Logger.Logger.LogStage(LogStage.ShowSteps, "all nodes processed");
                Logger.Logger.LogStage(LogStage.ShowSteps, "find parent for each remaining stacked list");
            }
            // Whatever is left are the outer lists. The oldest list has no stack entry below it,
            // so it goes to parentNode.
            FindParents(nodeStack, 0, nodeStack.Count - 1, parentNode);
        }

        /// <summary>
        /// Finds the first node, searching this chain and then each node's subtree, whose first
        /// child looks like its next sibling: both at level 0, single-part, same punctuation, and
        /// consecutive with the first child as the follower, as with (a) whose first child is (b).
        /// It restructures that one case and returns true, so the caller repeats until false.
        /// </summary>
        private bool FixNonParallelLists()
        {
            NumerationNode currNumerationNode = this;
            while (currNumerationNode != null)
            {
                SectionNumberText currNodeText = currNumerationNode.NodeText;
                NumerationNode firstChildNumerationNode = (NumerationNode)currNumerationNode.GetChild(0);
                SectionNumberText firstChildNodeText = null;
                if (firstChildNumerationNode != null)
                {
                    firstChildNodeText = firstChildNumerationNode.NodeText;
                }
                // All conditions must hold. A multi-part number or mismatched punctuation on
                // either side leaves the nesting alone.
                if ((firstChildNumerationNode != null)
                    && (currNumerationNode.EmbeddedLevel == 0) //TRA 29729
                    && (firstChildNumerationNode.EmbeddedLevel == 0) //TRA 29729
                    && (currNodeText != null)
                    && (firstChildNodeText != null)
                    && (currNodeText.PartCount == 1)
                    && (firstChildNodeText.PartCount == 1)
                    && (currNodeText.Punctuation == firstChildNodeText.Punctuation)
                    && (currNodeText.FirstPart.Punctuation == firstChildNodeText.FirstPart.Punctuation)
                    && SectionNumber.SectionNumbersAreConsecutiveForNumeration(currNodeText, firstChildNodeText, false, true, firstChildNumerationNode))
                {
                    // The parent of the node being fixed. The lifted child and the node's later
                    // siblings are placed under it.
                    NumerationNode parent = (NumerationNode)currNumerationNode.Parent;
                    // Moves the first child under the same parent, positioned with reference to
                    // the start of the fixed node's sibling chain.
                    firstChildNumerationNode.MoveNodeToUnderParent(parent, currNumerationNode);
                    // The last sibling of the lifted chain receives any children still under the
                    // fixed node.
                    NumerationNode lastSibling = (NumerationNode)firstChildNumerationNode.GetLastSibling();
                    // Always takes index 0 and relies on each move removing the child from the
                    // fixed node, so the loop ends once the node has no children.
                    while (currNumerationNode.ChildCount > 0)
                    {
                        NumerationNode child =
                            (NumerationNode)currNumerationNode.Children[0];
                        child.MoveNodeToUnderParent(lastSibling, null);
                    }
                    // The fixed node's following siblings are cut off by clearing their Prev link,
                    // then moved under the parent with reference to the lifted chain.
                    NumerationNode nextSibling = (NumerationNode)currNumerationNode.Next;
                    if (nextSibling != null)
                    {
                        nextSibling.SetPrev(null);
                        nextSibling.MoveNodeToUnderParent(parent, firstChildNumerationNode);
                    }
                    // One change per call. Build calls again to catch cases that the change
                    // exposes.
                    return true;
                }

                // Recursion into the children runs before moving to the next sibling, so a fix
                // deeper in the tree is found before a later sibling is examined.
                for (int i = 0; i < currNumerationNode.ChildCount; i++)
                {
                    if (((NumerationNode)currNumerationNode.Children[i]).FixNonParallelLists())
                    {
                        return true;
                    }
                }

                currNumerationNode = (NumerationNode)currNumerationNode.Next;
            }
            return false;
        }

        /// <summary>
        /// Gets groups of parallel lists from GetParallelLists. For each pair of consecutive lists
        /// in a group, it tries to nest the later list's head under the end of the earlier list.
        /// The first success returns true, so Build restarts on the changed tree.
        /// </summary>
        private bool ResolveParallelLists(SectionNumberTextList aKnownSecNums)
        {
            ArrayList brothers = new ArrayList();
            GetParallelLists(brothers);
            foreach (TreeNodeList theNodeBrothers in brothers)
            {
                NumerationNode prevNode = null;
                // MoveToNext advances the index, and the loop runs while the index stays in range.
                for (int i = 0; i >= 0 && i < theNodeBrothers.Count; )
                {
                    NumerationNode node = (NumerationNode)theNodeBrothers.MoveToNext(ref i);
                    if (prevNode != null)
                    {
                        // The candidate parent is the last node of the previous list, not its
                        // head.
                        NumerationNode lastSibling = (NumerationNode)prevNode.GetLastSibling();
                        if (node.ResolveParallelList(lastSibling, aKnownSecNums))
                        {
                            return true;
                        }
                    }
                    prevNode = node;
                }
            }
            return false;
        }

        /// <summary>
        /// Gives a parent to each stacked list in iFrom..iTo. For each list it first looks in the
        /// list stacked just below it: from that list's last node it steps back over unnumbered
        /// nodes, then climbs through Parent links. Without a match, the list is attached to
        /// defaultParent, or to the end of defaultParent's list when that is not the root.
        /// </summary>
        private void FindParents(NumerationNodeStack nodeStack,
            int iFrom, int iTo, NumerationNode defaultParent)
        {
            if (m_isShowStepsStageLogged)
            {
#pragma warning disable XG9001
                Logger.Logger.LogStageFormat(LogStage.ShowSteps,
                    "  find parents for stacked lists in range {0}..{1}", 
                    iFrom, iTo);
                String prefix = String.Empty;
                if (defaultParent.IsRoot)
                {
                    prefix = " (root)";
                }
                Logger.Logger.LogStageFormat(LogStage.ShowSteps, "    default parent{0}:", prefix);
                int indent = 8;
                defaultParent.PrintHierarchy(ref indent);
            }

            for (int i = iFrom; i <= iTo; i++)
            {
                NumerationNode node = nodeStack[i];
                if (m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.ShowSteps, "    stacked list {0}", i);
                }

                bool parentFound = false;
                // The bottom list has nothing below it on the stack and goes straight to the
                // default parent.
                if (i > 0)
                {
#pragma warning restore XG9001
                    // Starts from the list just below this one, which is the most recent enclosing
                    // candidate.
                    NumerationNode stackNode = nodeStack[i - 1];
                    // Climbing stops at the root, so the root is never chosen here. It can become
                    // the parent only through the default path.
                    while (stackNode != null && !stackNode.IsRoot)
                    {
                        NumerationNode aParent = (NumerationNode)stackNode.GetLastSibling();
                        bool isParent;
                        // Walks back from the list end while the node is not accepted, stopping at
                        // the list head or at the first numbered node. Numbered nodes therefore
                        // act as barriers.
                        while (true)
                        {
                            isParent = node.CanBeChildOf(aParent);
 
                            if (isParent || (aParent.Prev == null) || aParent.IsNumbered)
                            {
                                break;
                            }
                            aParent = (NumerationNode)aParent.Prev;
                        }
                        if (isParent)
                        {
                            parentFound = true;
                            // Even when an earlier node accepted the child, the child is attached
                            // to the last node of that list.
                            AddToParent(node, (NumerationNode)aParent.GetLastSibling(), "parent");
                            break;
                        }
                        // When nothing in this list accepts the child, the search moves to the
                        // list's own parent and its list.
                        stackNode = (NumerationNode)aParent.Parent;
                    }
                }
                if (!parentFound)
                {
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.ShowSteps, 
                            "      no stacked parent found");
                    }
                    NumerationNode parent = defaultParent;
                    // A non-root default parent is replaced by the last node of its list, matching
                    // how stacked parents are chosen.
                    if (!parent.IsRoot)
                    {
                        parent = (NumerationNode)parent.GetLastSibling();
                    }
                    AddToParent(node, parent, "default parent");
                }
            }
        }

        /// <summary>
        /// Attaches a whole list as a child, except for a single unnumbered node. That node is
        /// treated as continuation text and appended as a sibling instead.
        /// </summary>
        private void AddToParent(NumerationNode aChild, NumerationNode aParent,
            string aParentDescr)
        {
            // Only a lone unnumbered node qualifies; a longer list or a numbered head always
            // becomes a child.
            if ((aChild.Next == null) && !aChild.IsNumbered)
            {
                // an unnumbered node by itself - maybe give it to its
                // last child for processing.
                if (!aParent.IsRoot)
                {
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.ShowSteps,
                            "      add unnumbered continuation to {0}", aParentDescr);
                    }
                    // Callers pass a list end, so SetNext appends the continuation right after it
                    // in the same list.
                    aParent.SetNext(aChild);
                    return;
                } 
                else if (aParent.ChildCount > 0)
                {
                    // Under the root the continuation goes to the end of the root's last child
                    // list. A root without children falls through and takes it as a child.
                    NumerationNode aChild0 = (NumerationNode)aParent.Children[aParent.ChildCount - 1];
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.ShowSteps,
                            "      add unnumbered continuation to last child of {0}",
                            aParentDescr);
                    }
                    aChild0.GetLastSibling().SetNext(aChild);
                    return;
                }
            }
            if (m_isShowStepsStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.ShowSteps, 
                    "      add child to {0}", aParentDescr);
            }
            // The default: the whole list, head first, becomes a child of aParent.
            aParent.AddChild(aChild);
        }

        /// <summary>
        /// Compares only the start paragraph offsets, so a node that starts in the same paragraph
        /// counts even when the nodes end elsewhere.
        /// </summary>
        private bool AreInSameParagraph(NumerationNode a, NumerationNode b)
        {
          return a.Location.Start.OffsetParagraph ==  b.Location.Start.OffsetParagraph;
        }

        /// <summary>
        /// Returns node itself if numbered, otherwise the nearest numbered earlier sibling, or null
        /// when the list start is reached first.
        /// </summary>
        private NumerationNode FirstNumberedNodeAtOrBefore(NumerationNode node)
        {
            while (node != null && !node.IsNumbered)
            {
                node = (NumerationNode)node.Prev;
            }
            return node;
        }

        /// <summary>
        /// Tries to nest this node under potentialParent, the end of an earlier parallel list. The
        /// nesting is accepted ("perfect") through a header or notes start, DLM, style, or a
        /// known-number prefix. Prefix matches move this node and all later siblings; other matches
        /// move only this node. Returns true when something moved.
        /// </summary>
        private bool ResolveParallelList(NumerationNode potentialParent, SectionNumberTextList aKnownSecNums)
        {
            // The same hard exclusions as in CanBeChildOf apply before any other test.
            if (CannotBeChildOf(potentialParent))
            {
                // Top level table articles should not be added to the children of
                // a main article (but placed at the same level).
                return false;
            }

            //20581-001: Items with a titular embedded main numeration (e.g. SUBCHAPTER) which are preceded
            // by main numerated PART lines should not to be added to the PART's children since in
            // 99% of all cases this does not correspond to the expected output
            try
            {
                // A top-of-page main number is refused under a different-punctuation or unnumbered
                // parent, when that parent sits in a sub-instrument of an unnumbered instrument
                // with titular jargon. Any exception raised while testing, such as a failed cast
                // or a missing parent, is caught, and the checks below run as if the test had not
                // matched.
                if ((Provision.IsMainNumeration)
                    && Provision.IsAtTopOfPage()
                    && (!potentialParent.IsNumbered
                        || (potentialParent.IsNumbered
                            && (potentialParent.Provision.SectionNumbers[0].Punctuation
                                != Provision.SectionNumbers[0].Punctuation))
                       )
                    && (potentialParent.Parent != null)
                    && (potentialParent.Parent.Parent != null)
                    && (false == potentialParent.Parent.Parent.Provision.IsNumbered)
                    && (((StorageSourceElement)potentialParent.Parent).SourceElementType ==
                        SourceElementType.SUBINSTRUMENT)
                    && (((StorageSourceElement)potentialParent.Parent.Parent).SourceElementType ==
                        SourceElementType.INSTRUMENT)
                    && (potentialParent.Parent.Parent.Provision.JargonList.ContainsJargonType(
                           JargonTypes.Titular)))
                {
                    return (false);
                }
            }
            catch
            {
            }

            // Checking if previous elements are headersubtitle
            // has been added to avoid 01cfr_12cfr7396_210a.sgm_002 run
            // out-of-memory error
            bool isPerfect = false;
            // True moves only this node. The prefix rule sets it false to move the whole run of
            // later siblings.
            bool moveThis = true;
            NumerationNode potentialParentContinued = FirstNumberedNodeAtOrBefore(
                potentialParent);
            if (potentialParentContinued != null)
            {
                // A header subtitle or a notes-clause start before the parent is enough to nest.
                isPerfect |= potentialParentContinued.IsHeaderSubTitle;
                Provision exactThing = potentialParentContinued as Provision;
                if (exactThing != null)
                {
                    isPerfect |= exactThing.IsNotesClauseStart;
                }
            }
            // Both tests always run, since the operator is a non-short-circuit OR.
            isPerfect |= ResolveParallelListByDLM(potentialParent);
            isPerfect |= ResolveParallelListByStyle(potentialParent);
            if (false == isPerfect)
            {
                SectionNumberText globalSecNum;
                // Without a whole number for the parent, the prefix rule cannot apply and nothing
                // moves.
                if (!potentialParent.GetWholeSecNum(out globalSecNum))
                {
                    return false;
                }
                // Checks this node and each following sibling until one gives a prefix match.
                for (NumerationNode node = this; (false == isPerfect) && (node != null); node = (NumerationNode)node.Next)
                {
                    if (node.IsNumbered)
                    {
                        // The candidate full number is the parent's whole number with this node's
                        // text appended, for example a parent (4) with (A) gives (4)(A) and a part
                        // count of 2.
                        SectionNumberText checkText = new SectionNumberText(globalSecNum);
                        checkText.Append(node.NodeText);
                        int partCount = checkText.PartCount;
                        // Single-part results are never checked, since a prefix of one part says
                        // nothing about nesting.
                        if (partCount >= 2)
                        {
                            foreach (SectionNumberText secTxt in aKnownSecNums)
                            {
                                // The first known number that shares the candidate's leading
                                // parts, compared by IsSamePrefix over that many parts, settles
                                // the move.
                                if (checkText.IsSamePrefix(secTxt, partCount, 
                                    SectionNumberTextPart.SecondItemStyles))
                                {
                                    isPerfect = true;
                                    moveThis = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            if (isPerfect)
            {
                // The child list of this node's current parent, from which the moved nodes are
                // removed.
                TreeNodeList brothers = Parent.Children;
                if (moveThis)
                {
                    // move this node to child list of potential parent
                    int index = brothers.IndexOf(this);
                    // Removes this node from its parent's child list before AddChild places it
                    // under the new parent.
                    brothers.RemoveAt(index);
                    potentialParent.AddChild(this);
                }
                else
                {
                    // Move everything after the potential parent's first sibling, not just
                    // the last detected numbered provision.  Consider the provision numerations
                    //    (1)(A)(i)
                    //    (2)
                    //    (3)
                    //    (4)(A)(xiv)
                    //    (4)(C)
                    int startIndex = 0;
                    // Every entry after the head of the potential parent's list is moved. When
                    // that head is not in this list, moving starts at index 0.
                    int beginIndex = brothers.IndexOf(potentialParent.GetFirstSibling());
                    if (-1 != beginIndex)
                    {
                        startIndex = beginIndex;
                        startIndex++;
                    }
                    TreeNodeList moving = new TreeNodeList();
                    // Nodes are added to the new parent in order. Removal from the old list
                    // happens afterwards in one step, so the index walk is not disturbed while the
                    // loop runs.
                    while (startIndex >= 0 && startIndex < brothers.Count)
                    {
                        NumerationNode moveThis2 = (NumerationNode)brothers.MoveToNext(
                            ref startIndex);
                        moving.Add(moveThis2);
                        potentialParent.AddChild(moveThis2);
                    }
                    brothers.Remove(moving);
                }
                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Uses the head of the parent's list rather than its end. Against a head at DLM 100, a
        /// numbered node needs at least 221.
        /// </summary>
        private bool ResolveParallelListByDLM(NumerationNode potentialParent)
        {
            NumerationNode firstSibling = (NumerationNode)potentialParent.GetFirstSibling();
            return (CanBeChildDueToDlm(firstSibling));
        }

        /// <summary>
        /// True when this node's first-part style differs from the parent's, but some child of the
        /// parent or of an earlier sibling has this style. For example, a (b) is placed where a
        /// child (a) already shows the same style. None never matches.
        /// </summary>
        private bool ResolveParallelListByStyle(NumerationNode potentialParent)
        {
            SectionNumberStyle myStyle = GetStyle();
            // The same style as the parent suggests a sibling, not a child.
            if (SectionNumberStyle.None == myStyle || myStyle == potentialParent.GetStyle())
            {
                return false;
            }
            // Walks back from the parent through every earlier sibling, looking only one level
            // down.
            for (NumerationNode current = potentialParent; current != null;
                current = (NumerationNode)current.Prev)
            {
                TreeNodeList children = current.Children;
                if (children != null)
                {
                    for (int i = 0; i < current.ChildCount; i++)
                    {
                        if (((NumerationNode)current.Children[i]).GetStyle() == myStyle)
                        {
                            return (true);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Style of the first part only. Unnumbered or partless nodes give None.
        /// </summary>
        private SectionNumberStyle GetStyle()
        {
            SectionNumberStyle value = SectionNumberStyle.None;
            if (NodeText != null && NodeText.PartCount > 0)
            {
                value = NodeText.GetPart(0).Style;
            }
            return (value);
        }

        /// <summary>
        /// Detaches this node from its previous sibling and adds it under parent. When
        /// precedingChild is given, the head of that node's list is passed to AddChild as the
        /// reference node.
        /// </summary>
        private void MoveNodeToUnderParent(NumerationNode parent,
            NumerationNode precedingChild)
        {
            NumerationNode firstRealChildForThisNode
                = (precedingChild != null)
                ? (NumerationNode)precedingChild.GetFirstSibling()
                : null;
            // Cutting the Prev link first keeps this node from remaining in its old sibling chain.
            SetPrev(null);
            parent.AddChild(this, firstRealChildForThisNode);
        }

        /// <summary>
        /// Checks one node during FlagNumerationErrors. Only a numbered node that begins its
        /// sibling list is examined. The checks run in order: an ArabicCardinal mismatch with the
        /// nearest numbered ancestor, then a number that cannot start a list, then, when
        /// configured, a stranded list start. Each flagged node goes on its sub-instrument's error
        /// list, and every path returns true.
        /// </summary>
        private bool FlagNumerationErrorsForOneNode(TreeNode treeNode)
        {
            bool found = false;
            StorageSourceElement childProv = (StorageSourceElement)treeNode;
            // Unnumbered nodes and nodes that follow a sibling are not list starts and pass
            // unchecked.
            if (childProv.NodeText == null || childProv.Prev != null) // Must be "first child"
            {
                return (true);
            }
            if (m_isShowStepsStageLogged)
            {
                String tmpStr = childProv.GetElementText();
                Logger.Logger.LogStageFormat
                    (LogStage.ShowSteps, "Looking for numeration errors for prov: {0}", tmpStr);
            }
            // A flagged ArabicCardinal error ends the checks for this node.
            if (FlagArabicCardinalErrors(childProv))
            {
                return (true);
            }

            // If "first child" then unless parents are from different Numeration nodes or
            // character locations parent node first sibling should contain child
            // with only one node
            if (!childProv.NodeText.CanStartList())
            {
                // Have to ignore the error for embedded provisions inside table cells.  Stacked or not may not 
                // exhibit correct parent child intent in all cases as with order.DAVIS-BACON-in654.doc-506.xml where <Quote> has 2.223.6(b)
                // but is a tableProv's child while (b) and (c) are stacked.
                if(true == childProv.Provision.IsEmbedded
                    && null != childProv.Parent && null != childProv.Parent.Provision && childProv.Parent.Provision.JargonList.Count > 0
                    && childProv.Parent.Provision.JargonList.Tail.HasType(JargonTypes.Cell))
                {
                    // A number that cannot start a list is tolerated when its provision is
                    // embedded and its parent's last jargon is a table cell.
                    return (true);
                }

                if (m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowSteps, "Numeration error detected (prov can't start numeration list)");
                }
                // The nearest sub-instrument ancestor collects the error. The cast assumes one
                // exists.
                SubInstrument subInstr = (SubInstrument)
                    childProv.GetAncestor(SourceElementType.SUBINSTRUMENT);
                subInstr.ErrorNumerationList.Add(childProv);
                return (true);
            }

            // Reached only for numbers that can start a list. The node is stranded when no later
            // sibling carries a number.
            if (m_flagStrandedFirst && childProv.NodeText.CanStartList())
            {
                // Any later sibling with text counts, whether or not that text is valid.
                for (Provision followNode = (Provision)childProv.Next; followNode != null; followNode = (Provision)followNode.Next)
                {
                    if (followNode.NodeText != null)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.ShowSteps, "Numeration error detected (Lone prov at start of  numeration list)");
                    }
                    SubInstrument subInstr = (SubInstrument)childProv.GetAncestor(SourceElementType.SUBINSTRUMENT);
                    subInstr.ErrorNumerationList.Add(childProv);
                    return (true);
                }
            }

            if (m_isShowStepsStageLogged)
            {
                Logger.Logger.LogStage(LogStage.ShowSteps, "No numeration errors detected");
            }
            return (true);
        }

        /// <summary>
        /// Examines sectionNumberText of childProv and parent's sectionNumberText
        /// if childProv and all childProv's ancestors' sectionNumberText are of style 
        /// ArabicCardinal and within each ancestor-child pair, only the last part in the
        /// child's SectionNumberText does not match the corresponding part of the parent's
        /// SectionNumber text, then childProv is added to the errorList
        /// </summary>
        private bool FlagArabicCardinalErrors(StorageSourceElement childProv)
        {
            // Flags a child whose ArabicCardinal number has exactly one part more than its nearest
            // numbered ancestor's, when any of the shared leading parts differ. Returns true only
            // when it flags.
            String tmpStr;
            SectionNumberText childText = childProv.NodeText;
            if (m_isShowStepsStageLogged)
            {
                tmpStr = childProv.GetElementText();
                Logger.Logger.LogStageFormat(LogStage.ShowSteps, 
                    "Looking for ArabicCardinal numeration errors for prov: {0}", tmpStr);
            }
            // Any part of another style ends the check with no error.
            if (!childText.AllPartsHaveSameStyle(SectionNumberStyle.ArabicCardinal))
            {
                if (m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowSteps, "Prov is not of ArabicCardinal style, not looking for errors");
                }
                return (false);
            }
            //Get parent prov
            if (m_isShowStepsStageLogged)
            {
                Logger.Logger.LogStage(LogStage.ShowSteps, "Searching for 1st numbered ancestor");
            }
            // Looks for the nearest earlier sibling, or failing that an ancestor, that has text,
            // trying Prev before Parent at each step.
            StorageSourceElement tmpParent = (StorageSourceElement)childProv.Parent;
            while (null != tmpParent && null == tmpParent.NodeText)
            {
                if (m_isShowStepsStageLogged)
                {
                    tmpStr = tmpParent.GetElementText();
                    Logger.Logger.LogStageFormat(LogStage.ShowSteps,
                        "Looking at ancestor: {0}", tmpStr);
                }
                //For this to be legitimate in cases where "ancestors" are prevsibs
                //will have to check that the ancestortxt is of the right style
                if (null != tmpParent.Prev)
                {
                    tmpParent = (StorageSourceElement)tmpParent.Prev;
                }
                else
                {
                    tmpParent = (StorageSourceElement)tmpParent.Parent;
                }
            }
            // No numbered node before or above the child.
            if (null == tmpParent)
            {
                if (m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowSteps, "Could not find a numbered ancestor");
                }
                return false;
            }
            if (m_isShowStepsStageLogged)
            {
                tmpStr = tmpParent.GetElementText();
                Logger.Logger.LogStageFormat(LogStage.ShowSteps,
                    "1st numbered ancestor is: {0}", tmpStr);
            }
            SectionNumberText tmpParentNode = tmpParent.NodeText;
            int parentNodeCount = tmpParentNode.PartCount;
            int childNodeCount = childText.PartCount;
            // The ancestor must also be wholly ArabicCardinal.
            if (!tmpParentNode.AllPartsHaveSameStyle(SectionNumberStyle.ArabicCardinal))
            {
                if (m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowSteps, "Ancestor is not of ArabicCardinal style, not looking for errors");
                }
                return (false);
            }
            //See that numbercount in parent is 1 less than numbercount in prov, all numbers
            //of the same style thus far
            if (parentNodeCount != (childNodeCount - 1))
            {
                // Only a child that is exactly one level deeper is compared. Parent 3.2 and child
                // 3.4.1 qualify with 2 and 3 parts.
                if (m_isShowStepsStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.ShowSteps, "Prov is not of ArabicCardinal style, not looking for errors");
                }
                return (false);
            }
            //If we are here then there are errors, if all but the last parts are the same
            for (int i = 0; i < parentNodeCount; i++)
            {
                // Compares the shared leading parts by text. For parent 3.2 and child 3.4.1, part
                // 0 matches ("3"), but part 1 differs ("2" against "4"), so the child is flagged.
                SectionNumberTextPart parentPart = tmpParentNode.GetPart(i);
                SectionNumberTextPart childPart = childText.GetPart(i);
                string tmpParentPart = parentPart.Text;
                string tmpChildPart = childPart.Text;
                if (tmpParentPart != tmpChildPart)
                {
                    if (m_isShowStepsStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.ShowSteps,
                            "ArabicCardinal numeration error detected");
                    }
                    SubInstrument subInstr = (SubInstrument)
                        childProv.GetAncestor(SourceElementType.SUBINSTRUMENT);
                    subInstr.ErrorNumerationList.Add(childProv);
                    return (true);
                }
            }
            if (m_isShowStepsStageLogged)
            {
                Logger.Logger.LogStage(LogStage.ShowSteps,
                    "No ArabicCardinal numeration errors detected");
            }
            // Matching leading parts, as with 3.2 and 3.2.1, are not an error, so the later checks
            // in FlagNumerationErrorsForOneNode still run.
            return (false);
        }

#endregion
    }
}
