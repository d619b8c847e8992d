using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// A numeration node that can be part of an unnumbered or quoted chain. Unnumbered nodes in the
    /// chain take their section number from the nearest numbered node before them.
    /// </summary>
    public class NumerationContinuationNode : NumerationNode
    {

        #region Constructors

        public NumerationContinuationNode()
            : this(null, 0, false, false, false, NumerationType.None, true)
        { }

        public NumerationContinuationNode(SectionNumberText aText, int aCupDlm,
            bool aHasCaps, bool aHasLeadingJargon, bool aHasLeadingText,
            NumerationType aHasNumer, bool aIncludeInSecNumText)
            : base(aText, aCupDlm, aHasCaps,
            aHasLeadingJargon, aHasLeadingText, aHasNumer, aIncludeInSecNumText)
        {

        }
        #endregion

        #region Methods

        /// <summary>
        /// Unnumbered or quoted nodes may nest within their parent
        /// (usually numbered) node.
        /// </summary>
        /// <returns>the top most contiguous unnumbered 
        /// or quoted continuation, null if not part of a unnumbered chain</returns>
        public NumerationContinuationNode GetContinuationRoot()
        {
            return GetContinuationRoot(false);
        }


        /// <summary>
        /// Unnumbered or quoted nodes may nest within their parent
        /// (usually numbered) node.
        /// </summary>
        /// <returns>the top most contiguous unnumbered 
        /// or quoted continuation, null if not part of a unnumbered chain</returns>
        public NumerationContinuationNode GetContinuationRoot(bool bOrThis)
        {
            // Walks back through Prev while the node has no numeration. It stops at the first
            // numbered node, or at null when the chain runs out without finding one.
            NumerationContinuationNode contRoot = this;
            while ((contRoot != null) &&
                (contRoot.HasNumeration == NumerationType.None))
            {
                // Every Prev in the chain is cast to a continuation node.
                contRoot = (NumerationContinuationNode)contRoot.Prev;

            }
            //if there are no non-numbered continuations, then
            //the root continuation should be reset to this.
            if ((bOrThis) && (contRoot == null))
            {
                // Only reached when bOrThis is set and no numbered node was found, so the caller
                // gets this node instead of null.
                contRoot = this;

            }
            return contRoot;
        }


        /// <summary>
        /// Following continuations' parents do not return this continuation.
        /// </summary>
        /// <returns>the next contiguous unnumbered continuation,
        /// null if this has no following non-numbered continuations</returns>
        public NumerationContinuationNode GetNextContinuation()
        {
            NumerationContinuationNode contNode = (NumerationContinuationNode)this.Next;

            // Only an unnumbered Next counts as a continuation; a numbered Next, or none, ends the
            // chain.
            if ((contNode != null) && contNode.HasNumeration == NumerationType.None)
            {
                return contNode;
            }

            return null;
        }

        public int CountOfContSiblings()
        {
            int count = 0;
            // Counts the unnumbered nodes that follow the root reached by walking back. Nodes
            // before this one therefore count as well.
            NumerationContinuationNode contRoot = this.GetContinuationRoot();
            if (contRoot == null)
            {
                return count;
            }
            NumerationContinuationNode contNext = contRoot.GetNextContinuation();

            while (contNext != null)
            {
                ++count;
                contNext = contNext.GetNextContinuation();
            }
            return count;
        }


        /// <summary>
        /// <see cref="VALTEBEX.VELROVEX.Analyzer.Document.SectionNumberText.Merge<c>">Merge</c></see>
        /// </summary>
        /// <param name="aResult"></param>
        /// <param name="aUnnumberedIsEmpty"></param>
        /// <returns></returns>
        public override bool GetWholeSecNum(out SectionNumberText aResult,
            bool aUnnumberedIsEmpty)
        {
            return GetWholeSecNum(out aResult, aUnnumberedIsEmpty, false);
        }
        public override bool GetWholeSecNum(out SectionNumberText aResult)
        {
            return GetWholeSecNum(out aResult, true, false);
        }


        /// <summary>
        /// <see cref="VALTEBEX.VELROVEX.Analyzer.Document.SectionNumberText.Merge<c>">Merge</c></see>
        /// This function is different because it adds the nodetexts backwards.
        /// </summary>
        /// <param name="aResult"></param>
        /// <param name="aUnnumberedIsEmpty"></param>
        /// <returns></returns>
        public override bool GetWholeSecNum(out SectionNumberText result,
            bool unNumberedIsEmpty, bool onlyIncludedNumeration)
        {
            result = null;

            // With the two shorter overloads, an unnumbered node returns false and leaves the
            // result null.
            if ((unNumberedIsEmpty) && !(IsNumbered))
            {
                return false;
            }

            SectionNumberTextList secNumTexts = new SectionNumberTextList();
            NumerationContinuationNode ourParent;
            for (ourParent = this; ourParent != null;
                 ourParent = (NumerationContinuationNode)ourParent.Parent)
            {

                // An unnumbered or pseudo-numbered node has no section text of its own, so its
                // continuation root's text is used instead.
                if (!ourParent.IsNumbered ||
                    ((NodeText != null) && ourParent.NodeText.IsPseudoNumber))
                {
                    //it doesn't have the section node text, it's inherited
                    //from its contRoot
                    NumerationContinuationNode newParent =
                        ourParent.GetContinuationRoot();
                    if (newParent == null)
                    {
                        // With no root the node adds nothing, and the loop moves on to this node's
                        // Parent.
                        continue;
                    }
                    // From here on the loop climbs from the root's Parent, not from the original
                    // node's Parent.
                    ourParent = newParent;
                    if (!ourParent.IsNumbered ||
                        ((NodeText != null) && ourParent.NodeText.IsPseudoNumber))
                    {
                        // A root that is itself unnumbered or pseudo-numbered adds nothing either.
                        continue;
                    }
                }

                //this makes it so that we only include the numeration
                //we want. meaning that in a case like this:
                //
                //(b)(c)(d)(A)(2)           (the numeration node)
                //EXPORTS (18 U.S.C. 1030)  (part of the numnode)
                //
                //the secnumtexttegrity analysis can be done on
                //each individual point
                if ((!onlyIncludedNumeration) ||
                    (ourParent.IncludeInSecNumText))
                {
                    // Texts are collected in order from this node up to the outermost ancestor.
                    secNumTexts.Add(ourParent.NodeText);
                }
            }

            if (secNumTexts.IsEmpty)
            {
                return false;
            }
            // The outermost text (Tail) is the base, and each inner text is merged onto it in
            // turn. For example, collected texts [(2), (A), (d)] start from (d), then merge (A),
            // then (2).
            result = new SectionNumberText(secNumTexts.Tail);
            for (int i = secNumTexts.UpperBound - 1; i >= 0; i--)
            {
                result.Merge(secNumTexts[i], 1);
            }
            secNumTexts.Clear();
            return true;
        }
        #endregion
    }
}
