/*
 * Resolves an absolute reference to a provision by searching the element tree for an element whose
 * section number matches SectionNumber. FixupOne starts either at a provision it is given,
 * searching only that provision and its continuations, or at the fixup scope, from which FindMatch
 * may also climb to parents. FindMatch recurses through children, continuation links and parents,
 * and one shared visited dictionary keeps any element from being entered twice. When nothing
 * matches and the first number part is Arabic or Roman, FixupOne retries with the other style and
 * the same Order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Absolute reference to a provision by its section number.
    /// Location: Points to the text string referring to section number
    /// SectionNumber: The section number/letter as it appears in document
    ///</summary>

    public class AbsoluteProvisionReference : AbsoluteSectionReference
    {
        /// <summary>
        /// Marks this reference kind as an absolute provision reference for code that switches on
        /// SectionReferenceType.
        /// </summary>
        public override SectionReferenceType Type => SectionReferenceType.ProvAbsolute;

        public override Location Location
        {
            get => base.Location;
            // Each assignment stores the location through the base and then tags it PROVISION_REF,
            // so any location set here carries that type whatever it held before.
            set
            {
                base.Location = value;
                Location.Type = LocationType.PROVISION_REF;
            }
        }

        #region CONSTRUCTORS AND INITIALIZERS
        public AbsoluteProvisionReference(uint aWordCode, uint aStemWordCode)
            : base(aWordCode, aStemWordCode)
        {
        }

        public AbsoluteProvisionReference(string aXdocInfo)
            : base(aXdocInfo)
        {

        }

        /// <summary>
        /// The copy goes through the protected copy constructor, so it is an
        /// AbsoluteProvisionReference and the base copy constructor gives it a separate
        /// SectionNumberText.
        /// </summary>
        public override SectionReference CreateCopy()
        {
            return new AbsoluteProvisionReference(this);
        }
        protected AbsoluteProvisionReference() : base() { }
        protected AbsoluteProvisionReference(AbsoluteProvisionReference aSrc)
            : base(aSrc)
        {
        }
        #endregion

        /// <summary>
        /// Given the section number already setup, find the element
        /// with a matching section number, starting from the given
        /// provision or the fixup scope. If nothing matches, the
        /// search is repeated with Arabic and Roman numbering switched.
        /// </summary>
        protected override StorageSourceElement? FixupOne(StorageSourceElement? provision)
        {
            // A provision passed in confines the search to it and its continuations; with none,
            // the search starts at the fixup scope and may climb to parents.
            bool bScopeParentOnly = provision != null;
            if (provision == null)
                provision = GetFixupScope();

            bool bPrefixMatched = false;
            // The same dictionary is passed by reference through every recursive FindMatch call;
            // its keys are the elements already entered, and its values are never read here.
            Dictionary<StorageSourceElement, StorageSourceElement> visitedProvs = new();//key is child, value is parent or null
            StorageSourceElement? match = FindMatch(provision, bPrefixMatched,
                                                 ref visitedProvs, bScopeParentOnly);
            if (match == null) //then try switching the number
            {
                var pSecNumText = SectionNumber;
                SectionNumberStyle eSwitchedStyle = SectionNumberStyle.None;

                // Only Arabic cardinal and Roman first parts have a counterpart; any other style
                // leaves eSwitchedStyle at None, so no retry is made.
                switch (pSecNumText.FirstPart.Style)
                {
                    default:
                        break;
                    case SectionNumberStyle.ArabicCardinal:
                        eSwitchedStyle = SectionNumberStyle.Roman;
                        break;
                    case SectionNumberStyle.Roman:
                        eSwitchedStyle = SectionNumberStyle.ArabicCardinal;
                        break;
                }

                if (eSwitchedStyle != SectionNumberStyle.None)
                {
                    // Only the style flips and the Order is kept, so a first part that is Arabic
                    // with Order 2 is retried against Roman first parts whose Order is 2.
                    int pSwitchedOrder = pSecNumText.FirstPart.Order;

                    // The retry always restarts at the fixup scope, even when a provision was
                    // passed in, and looks only under its nearest SUBINSTRUMENT ancestor; without
                    // one, match stays null.
                    provision = GetFixupScope();
                    var ancestor = provision.GetAncestor(SourceElementType.SUBINSTRUMENT);
                    bool found = false;
                    if (ancestor != null)
                    {
                        ancestor = (StorageSourceElement)ancestor.GetChild(0);
                        while (ancestor != null)
                        {
                            // in this case we are trying to resolve an article reference to a schedule where the article is attached at the provision level of the file. example LCs where articles are embedded in the form section......
                            if (ancestor.Next == null && ancestor.ChildCount > 0 && ancestor.Provision.SubInstrumentType == SubInstrumentType.ARTICLES)
                            {
                                // Only the last sibling is inspected this way; a child with the
                                // switched style and Order becomes the new starting point and ends
                                // both loops.
                                var child = (StorageSourceElement)ancestor.GetChild(0);
                                while (child != null)
                                {
                                    var secText = child.NodeText;
                                    if (secText != null)
                                    {
                                        if (secText.FirstPart.Style == eSwitchedStyle &&
                                            secText.FirstPart.Order == pSwitchedOrder)
                                        {
                                            // Clearing lets the second search re-enter elements
                                            // the failed first search already visited.
                                            visitedProvs.Clear();
                                            found = true;
                                            ancestor = child;
                                            break;
                                        }
                                    }

                                    child = (StorageSourceElement)child.Next;
                                }
                            }

                            if (found)
                                break;

                            // Otherwise the sibling's own number is compared; if no sibling
                            // matches, ancestor ends as null and the second search is skipped.
                            var text = ancestor.NodeText;
                            if (text != null)
                            {
                                if (text.FirstPart.Style == eSwitchedStyle && text.FirstPart.Order == pSwitchedOrder)
                                {
                                    visitedProvs.Clear();
                                    break;
                                }
                            }

                            ancestor = ancestor.Next;
                        }

                        // The chosen element is searched with scopeParentOnly set, moving along
                        // its continuation links until a match is found or the links run out.
                        while (ancestor != null)
                        {
                            match = FindMatch(ancestor, bPrefixMatched, ref visitedProvs, true);
                            if (match != null)
                                break;
                            else
                            {
                                ancestor = (StorageSourceElement)ancestor.GetNextContinuation();
                            }
                        }
                    }
                }
            }

            return match;
        }

        /// <summary>
        /// Searches parent itself, then its children and their Next chains, then its continuation
        /// and, unless scopeParentOnly, its ancestors. prefixMatched is passed by value, so a value
        /// set in one call reaches only the calls made from it.
        /// </summary>
        private StorageSourceElement? FindMatch(StorageSourceElement parent, bool prefixMatched,
                                  ref Dictionary<StorageSourceElement, StorageSourceElement> visitedProvs, bool scopeParentOnly)
        {
            // Children, continuations and parents all call back into this method, so returning
            // null for an element already entered stops endless recursion.
            if (visitedProvs.ContainsKey(parent))
            {
                return null;
            }

            visitedProvs[parent] = parent;

            int childCount = parent.ChildCount;

            StorageSourceElement? temp = null;
            //first check to see if the letter or section belongs to the parent element
            SectionNumberText? parentSec;

            bool hasNum = parent.GetWholeSecNum(out parentSec, false);

            // A full match on the parent ends the search; an unnumbered parent yields
            // parentSec.Provision instead of itself.
            if (hasNum && SectionNumber.IsSame(parentSec, 5))
            {
                if (parent.IsNumbered)
                    return parent;
                else
                    return parentSec.Provision;
            }

            // For a numbered parent, the reference number is merged into the parent's number, and
            // children are compared against that result; an unnumbered parent uses the reference
            // number as it is.
            if (hasNum)
            {
                parentSec.Merge(SectionNumber, 5);
            }
            else
            {
                parentSec = SectionNumber;
            }

            // This part of the algorithm tends to find things
            // that the previous one doesn't when the source
            // is all letterned and the target is all lettered/
            // or has an ending with letter section numbering
            for (int i = 0; i < childCount; i++)
            {
                // Walk our continuation links to preserve the original
                // section numbering if the Source element is too
                // large (wraps multiple pages)

                for (StorageSourceElement? child = (StorageSourceElement)parent.GetChild(i);
                     child != null;
                     child = child.Next)
                {
                    // Children without node text have no number of their own, so they are searched
                    // as containers, and the first result found is returned.
                    if (child.NodeText == null)
                    {
                        //recursion for any childre who have childern
                        temp = FindMatch(child, prefixMatched, ref visitedProvs, scopeParentOnly);
                        if (temp != null)
                            return temp;
                        continue;
                    }

                    SectionNumberText? secNumChild;
                    if (child.GetWholeSecNum(out secNumChild, false))
                    {
                        int partCount = secNumChild.PartCount;

                        // Children whose number lacks the prefix are skipped, unless the first
                        // parts share an Order but differ in text ignoring case and the child is
                        // main numeration.
                        if (!secNumChild.IsSamePrefix(parentSec, partCount, 5))
                        {
                            if (!(secNumChild.FirstPart.Order == parentSec.FirstPart.Order &&
                                  child.Provision.IsMainNumeration &&
                                  String.Compare(secNumChild.FirstPart.Text, parentSec.FirstPart.Text, StringComparison.OrdinalIgnoreCase) != 0))
                                continue;
                        }

                        // Labels are compared with one trailing period removed; for example, child
                        // label "4." becomes "4". The reference text loses its period only when it
                        // has a single part.
                        string fChild = child.Label.ToString();
                        string fParent = SectionNumber.GetElementText();
                        if (!string.IsNullOrEmpty(fParent) && SectionNumber.PartCount == 1 && "." == fParent[fParent.Length - 1].ToString())
                        {
                            fParent = fParent.Substring(0, fParent.Length - 1);
                        }
                        if (!string.IsNullOrEmpty(fChild) && "." == fChild[fChild.Length - 1].ToString())
                        {
                            fChild = fChild.Substring(0, fChild.Length - 1);
                        }
                        // A child is accepted when the reference has several parts, when the
                        // reference text is empty, when the labels are equal, or when the trimmed
                        // child label is longer than five characters; otherwise the next element
                        // in the chain is tried.
                        if (SectionNumber.PartCount != 1 || string.IsNullOrEmpty(fParent) ||
                                fParent == fChild ||
                                fChild.Trim().Length > 5)
                        {
                            prefixMatched = true;

                            // When the part counts agree, the child is the target. Otherwise the
                            // search descends into it, so a two-part reference passes a matching
                            // one-part child and is then compared with that child's children.
                            if(parentSec.PartCount == partCount)
                                return child;

                            temp = FindMatch(child, prefixMatched, ref visitedProvs, scopeParentOnly);
                            
                            if(temp != null)
                                return temp;

                            // A child that matches the prefix but leads nowhere ends this Next
                            // chain; the next child index is still tried.
                            break;
                        }
                    }
                }
            }

            // After a prefix match, an existing continuation is searched instead of the ancestors,
            // and its result is returned even when it is null.
            if (prefixMatched)
            {
                StorageSourceElement? next = (StorageSourceElement)parent.GetNextContinuation();
                if (next != null)
                {
                    temp = FindMatch(next, prefixMatched, ref visitedProvs, scopeParentOnly);
                    return temp;
                }
            }
            // Instruments bound the upward search: a LETTER instrument continues into its parent
            // when it has one, and any other instrument returns null.
            if (SourceElementType.INSTRUMENT == parent.SourceElementType)
            { //we're at the top of the instrument, no reason trying to search the parent.
                if (((Instrument)parent).InstrumentType == InstrumentType.LETTER)
                {
                    StorageSourceElement? par = (StorageSourceElement?)parent.Parent;
                    if (par != null)
                    {
                        temp = FindMatch(par, prefixMatched, ref visitedProvs, scopeParentOnly);
                        return temp;
                    }
                }
                else
                    return null;
            }

            // A scoped search follows only the continuation chain; an unscoped one moves to the
            // parent, and a null parent ends the search with null.
            if (scopeParentOnly)
            {
                StorageSourceElement? next = (StorageSourceElement)parent.GetNextContinuation();
                temp = next != null ? FindMatch(next, prefixMatched, ref visitedProvs, true) : null;
                return temp;
            }
            else
            {
                parent = (StorageSourceElement?)parent.Parent;
                if (parent != null && temp == null)
                {
                    temp = FindMatch(parent, prefixMatched, ref visitedProvs, scopeParentOnly);
                    return temp;
                }
            }
            return temp;
        }

        /// <summary>
        /// Alien references are searched from the document's first SUBINSTRUMENT; all others are
        /// searched from their own provision.
        /// </summary>
        private StorageSourceElement GetFixupScope()
        {
            if (IsAlien)
                return DocumentRoot.Document.GetFirstDescendant(SourceElementType.SUBINSTRUMENT);
            return GetProvision();
        }
    }
}
