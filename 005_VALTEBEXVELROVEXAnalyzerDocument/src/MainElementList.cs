/*
 * Holds the analyzer's main elements as an ElementList and gives typed access to them by hiding
 * the base indexer, head, tail and search members with versions that cast the base results to
 * MainElement. Beyond those wrappers, it adds incompletions in order and folds in any elements the
 * new one covers. It trims elements to one sentence, asks each element to set its attributes from
 * the document, and reports as out-of-order errors the elements whose lowercased text breaks the
 * sorted run of their neighbours.
 */
using System;
using System.Collections.Generic;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    //==========================================================
    public class MainElementList : ElementList
    {
        //----------------------------------------------------------
        public new MainElement this[int index] {
            // Each typed accessor delegates to a generic base helper, so callers get MainElement
            // without casting; as with any member hidden by new, this version is used only when
            // the variable's static type is MainElementList.
            get { return this.ItemAs<MainElement>(index); }
        }
        //----------------------------------------------------------
        public new MainElement Head {
            get { return this.HeadAs<MainElement>(); }
        }
        //----------------------------------------------------------
        public new MainElement Tail {
            get { return this.TailAs<MainElement>(); }
        }
        //----------------------------------------------------------
        public new MainElement MoveToNext(ref int position) {
            return this.MoveToNextAs<MainElement>(ref position);
        }
        //----------------------------------------------------------
        // Finds and returns element containing loc, current or
        // next: try to get a position pos for the element
        // This should be called by some elements, in the body
        // of the doc, so that locations can be sorted properly
        public new MainElement FindWithinLocation(Location srcLocation,
                out int pos) {
            // The cast goes through object so the base result can be converted to MainElement:
            // null passes through as null, and a non-null result of another type would throw
            // InvalidCastException.
            return (MainElement)(object)base.FindWithinLocation(srcLocation, 
                out pos);
        }
        //----------------------------------------------------------
        // Finds and returns element(s) within srcLocation, current or
        // next: try to get a position pos for the element
        // This should be called by some elements, in the body
        // of the doc, so that locations can be sorted properly
        public new MainElement FindLocationWithin(Location srcLocation,
                out int pos) {
            return (MainElement)(object)base.FindLocationWithin(srcLocation,
                out pos);
        }
        //----------------------------------------------------------
        // Finds and returns the last element containing srcLocation,
        // searching backwards from the end of the list
        public MainElement FindLastLocationWithin(Location srcLocation,
                ref int pos) {
            // Any incoming pos is overwritten and the scan runs from the last index down, so the
            // match with the highest index wins; with no match the loop leaves pos at -1 and null
            // is returned, so callers should check both.
            pos = this.Count - 1;
            for (; pos >= 0; --pos) {
                MainElement element = this[pos];
                if (srcLocation.ContainedIn(element.Location))
                    return element;
            }
            return null;
        }
        //----------------------------------------------------------
        public new MainElement FindLocation(bool bFindStart, Point srcLocPoint,
                ref int pos) {
            return (MainElement)(object)base.FindLocation(bFindStart,
                srcLocPoint, ref pos);
        }
        //----------------------------------------------------------
        public new MainElement FindExactLocation(Location srcLocation,
                out int pos) {
            return (MainElement)(object)base.FindExactLocation(srcLocation,
                out pos);
        }
        //----------------------------------------------------------
        public MainElement FindMainElementFrom(Point aLocPoint) {
            return (MainElement)(object)base.FindElementFrom(aLocPoint);
        }
        //----------------------------------------------------------
        public MainElement FindElementOfTypeFromInSameSent(LocationType eType,
                Point locPoint) {
            return (MainElement)(object)
                base.FindElementOfTypeAfterInSameSentence(eType, locPoint);
        }
        //----------------------------------------------------------
        public MainElement FindElementBefore(Point aLocPoint) {
            return (MainElement)(object)base.FindElementBefore(aLocPoint);
        }
        //----------------------------------------------------------
        public MainElement FindElementOfTypeBeforeInSameSent(LocationType eType,
                Point locPoint) {
            return (MainElement)(object)
                base.FindElementOfTypeBeforeInSameSentence(eType, locPoint);
        }
        //----------------------------------------------------------
        // Reduces overlapping elements so they'll fit in sentences
        public void LimitOneSentence(bool inDoubleQuotes) {
            // Trimming is left to each element, and the list only chooses which elements get it:
            // with inDoubleQuotes false every element is trimmed, and with it true any element
            // listed among its provision's quoted terms is kept whole.
            foreach (MainElement element in this)
            {
                // don't trim quoted name which could be a possible jargon term
                if(!inDoubleQuotes || !element.Provision.QuotedTerms.
                        ContainsElement(element))
                    element.LimitOneSentence();
            }
        }
        //----------------------------------------------------------
        // Adds incompletion: will not add one inside another. If an added
        // incompletion contains others, will delete the others and replace it.
        // Returns true if incompletion was added or does not need to be
        // added, false if incompletion already existed.
        public bool AddIncompletion(MainElement newElement) {
            // An empty list has nothing the new element could overlap, so it is added directly.
            if(this.IsEmpty) {
                Add(newElement);
                return true;
            }

            // Gathers the existing elements that the new one covers, so they can be dropped once
            // its place is found.
            MainElementList containedElements = new MainElementList();
            // The list changes only when ContainsElementWithin reports false; otherwise nothing is
            // added and the method returns false.
            if(!ContainsElementWithin(newElement)) {
                for(int i = 0; i < Count; i++) {
                    MainElement element = this[i];
                    // The first element that compares greater than the new one and is not covered
                    // by it marks the insertion point, and covered elements met before it are
                    // gathered. With A before the new element, B inside it and C after it and
                    // outside it, B is gathered, the new element goes before C and B is removed,
                    // giving A, new, C.
                    if(element.Location > newElement.Location &&
                            !element.Location.ContainedIn(newElement.Location))
                    {
                        // Removal comes after the insert and works on the gathered elements
                        // themselves, so the covered ones disappear while the others keep their
                        // order around the new element.
                        InsertBefore(element, newElement);
                        base.Remove(containedElements);
                        return true;
                    }
                    else if (element.Location.ContainedIn(newElement.Location))
                        containedElements.Add(element);
                }
                // Reached when no element outside the new one compares greater than it, so covered
                // elements are dropped and the new element goes to the end.
                base.Remove(containedElements);
                Add(newElement);
                return true;
            }
            // existed before
            return false;
        }
        //----------------------------------------------------------
        public void SetAttributes(Document document) {
            foreach (MainElement element in this)
                element.SetAttribute(document);
        }
        //----------------------------------------------------------
        public void FlagOutOfOrder(Document document) {
            // Records the elements already reported, so that each is reported once and a reported
            // predecessor stops its window from being judged.
            MainElementList foundList = new MainElementList();
            // Slides a window of three neighbours with the middle at i, so lists shorter than
            // three are never checked. The first element is never reported, and the last is
            // reported only as the next element of a window.
            for (int i = 1; i < Count - 1; i++) {
                MainElement prevElement = this[i - 1];
                MainElement element = this[i];
                MainElement nextElement = this[i + 1];
                string prevText, text, nextText;
                prevElement.GetElementText(out prevText);
                element.GetElementText(out text);
                nextElement.GetElementText(out nextText);
                // Lowercasing before the ordinal comparisons makes case irrelevant, so "Beta" and
                // "beta" compare equal. Equal texts give 0 and satisfy none of the branches.
                prevText = prevText.ToLower();
                text = text.ToLower();
                nextText = nextText.ToLower();
                // In this branch the middle text is lower than both neighbours, which are in order
                // themselves, as in "b","a","c", so the middle is reported. Every branch needs the
                // previous element unreported, so one misplaced entry is not blamed on its
                // successor as well.
                if (!foundList.ContainsElement(prevElement) &&
                        string.CompareOrdinal(prevText, text) > 0 &&
                        string.CompareOrdinal(text, nextText) < 0 &&
                        string.CompareOrdinal(prevText, nextText) < 0) {
                    if (!foundList.ContainsElement(element)) {
                        foundList.Add(element);
                        document.MakeError(ErrorType.OUT_OF_ORDER, element);
                    }
                }
                else if (!foundList.ContainsElement(prevElement) &&
                        string.CompareOrdinal(prevText, text) > 0 &&
                        string.CompareOrdinal(text, nextText) < 0 &&
                        string.CompareOrdinal(prevText, nextText) > 0) {
                    if (!foundList.ContainsElement(element)) {
                        foundList.Add(element);
                        document.MakeError(ErrorType.OUT_OF_ORDER, element);
                    }
                }
                else if (!foundList.ContainsElement(prevElement) &&
                        string.CompareOrdinal(prevText, text) < 0 &&
                        string.CompareOrdinal(text, nextText) > 0 &&
                        string.CompareOrdinal(prevText, nextText) < 0) {
                    if (!foundList.ContainsElement(element)) {
                        foundList.Add(element);
                        document.MakeError(ErrorType.OUT_OF_ORDER, element);
                    }
                }
                else if (!foundList.ContainsElement(prevElement) &&
                        string.CompareOrdinal(prevText, text) < 0 &&
                        string.CompareOrdinal(text, nextText) > 0 &&
                        string.CompareOrdinal(prevText, nextText) > 0) {
                    if (!foundList.ContainsElement(nextElement)) {
                        foundList.Add(nextElement);
                        document.MakeError(ErrorType.OUT_OF_ORDER, nextElement);
                    }
                }
                else if (!foundList.ContainsElement(prevElement) &&
                        string.CompareOrdinal(prevText, text) > 0 &&
                        string.CompareOrdinal(text, nextText) > 0 &&
                        !foundList.ContainsElement(element)) {
                    foundList.Add(element);
                    document.MakeError(ErrorType.OUT_OF_ORDER, element);
                }
            }
            foundList.Clear();
        }
    }
}
