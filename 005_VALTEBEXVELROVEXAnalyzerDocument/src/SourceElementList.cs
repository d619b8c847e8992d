using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Configuration;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Represents a list of SourceElements, generally one that contains elements for a particular
    /// source location.
    /// </summary>
    public class SourceElementList : MainElementList
    {
        public SourceElementList()
        {
        }

        /// <summary>Constructor that takes an ElementList argument which it will contain.</summary>
        /// <param name="aMainList"></param>
        public SourceElementList(MainElementList aMainList)
        {
            this.CopyFrom(aMainList);
        }

        /// <summary>Indexer property to allow direct indexing of the list.</summary>
        /// <param name="index"></param>
        public new SourceElement this[int index]
        {
            get { return this.ItemAs<SourceElement>(index); }
        }

        /// <summary>Locate the element whose location is within the targeted location.</summary>
        /// <param name="srcLocation">The targeted location.</param>
        /// <param name="pos">Returns the position in the list that matches.</param>
        /// <returns>The element.</returns>
        public new SourceElement FindWithinLocation(Location srcLocation, out int pos)
        {
            return (SourceElement) base.FindWithinLocation(srcLocation, out pos);
        }

        /// <summary>Locate the element that wholly contains the targeted location.</summary>
        /// <param name="srcLocation">The targeted location.</param>
        /// <param name="pos">Returns the position in the list that matches.</param>
        /// <returns>The element.</returns>
        public new SourceElement FindLocationWithin(Location srcLocation, out int pos)
        {
            return (SourceElement) base.FindLocationWithin(srcLocation, out pos);
        }

        /// <summary>Finds the last occurrence of a MainElement within the srcLocation</summary>
        /// <param name="srcLocation"></param>
        /// <param name="pos"></param>
        /// <returns>MainElement</returns>
        public new SourceElement FindLastLocationWithin(Location srcLocation, ref int pos)
        {
            return (SourceElement) base.FindLastLocationWithin(srcLocation, ref pos);
        }

        /// <summary>Locate a start or end of a location in the list.</summary>
        /// <param name="bFindStart">True to find the start of the location, false otherwise.</param>
        /// <param name="srcLocPoint">Place within the location in question.</param>
        /// <param name="pos">Position of the location in the list.</param>
        /// <returns>The element.</returns>
        public new SourceElement FindLocation(bool bFindStart, Point srcLocPoint, ref int pos)
        {
            return (SourceElement) base.FindLocation(bFindStart, srcLocPoint, ref pos);
        }

        /// <summary>Locate the element whose location is exactly equal to the targeted location.</summary>
        /// <param name="srcLocation">The targeted location.</param>
        /// <param name="pos">Returns the position in the list that matches.</param>
        /// <returns>The element.</returns>
        public new SourceElement FindExactLocation(Location srcLocation, out int pos)
        {
            return (SourceElement) base.FindExactLocation(srcLocation, out pos);
        }

        /// <summary>Find all elements that are within the given location and adds them to the given ListElement object.</summary>
        /// <param name="srcLocation"></param>
        /// <param name="aList">The ListElement object in which the eleemnts have to be added</param>
        /// <returns>Returns a bool value, true if found elements otherwise false.</returns>
        public bool FindAllWithinLocation(Location srcLocation, ref SourceElementList aList)
        {
            var retVal = false;

            // Only elements strictly inside srcLocation are collected; an element whose location
            // equals srcLocation is skipped. aList is appended to, never cleared, so earlier
            // contents stay.
            foreach (SourceElement element in this)
            {
                var loc = element.Location;
                if (loc.ContainedIn(srcLocation) && loc != srcLocation)
                {
                    aList.Add(element);
                    if (!retVal)
                    {
                        // Flips false to true once; later matches leave it true, so the result
                        // means at least one element was added.
                        retVal = !retVal;
                    }
                }
            }
            return retVal;
        }

        /// <summary>Locates the element whose text is exactly the given text.</summary>
        /// <param name="sText">The text to match.</param>
        /// <returns>The matching SourceElement, or null if none matches.</returns>
        public SourceElement FindByExternalText(string sText)
        {
            foreach (SourceElement element in this)
            {
                // Ordinal comparison, so case and culture matter; the first match in list order
                // wins.
                if (String.CompareOrdinal(element.GetElementText(), sText) == 0)
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes every element whose location appears in locationList, except the one at exactly
        /// the given location, which is kept.
        /// </summary>
        public void DeleteByListExclusive(LocationList locationList, Location location)
        {
            // Matches are gathered first and removed afterwards because removing while iterating
            // this list would disturb the enumeration.
            SourceElementList sourceElementList = new SourceElementList();
            foreach (SourceElement sourceElement in this)
            {
                Location loc = sourceElement.Location;
                int iPos = locationList.IndexOf(loc);
                if (iPos != -1 && loc != location)
                {
                    sourceElementList.Add(sourceElement);
                }
            }
            this.Remove(sourceElementList);
        }

        /// <summary>Collect all attachment instruments of the document and their associated label items.</summary>
        /// <param name="document"></param>
        /// <param name="labelList"></param>
        public void FillAttachmentList(Document document, ref MainElementList labelList)
        {
            // Walks only the first child of the document and its Next siblings, not deeper levels.
            // Every sibling is cast to Instrument, so a sibling of another type throws.
            for (Instrument instrument = (Instrument)document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                Label label = instrument.Label;
                if (label != null)
                {
                    Jargon jargon = label.Jargon;
                    if (jargon != null && jargon.HasType(JargonTypes.ATTACHMENT))
                    {
                        // labelList and this list grow in step, so the label at index i belongs to
                        // the instrument at index i.
                        labelList.Add(label);
                        this.Add(instrument);
                    }
                }
            }
        }

        /// <summary>Wrapper for FlagDuplicates that gives errors.</summary>
        /// <param name="document"></param>
        /// <param name="stemmed"></param>
        public void FlagDuplicates(Document document, bool stemmed)
        {
            this.FlagDuplicates(document, stemmed, true);
        }

        /// <summary>Wrapper for FlagDuplicates that gives errors, without stemming.</summary>
        /// <param name="document"></param>
        public void FlagDuplicates(Document document)
        {
            this.FlagDuplicates(document, false, true);
        }

        /// <summary>
        /// Groups elements whose text matches into master lists, each headed by the first element
        /// seen. With giveError, every element after the first in a group is removed from this list
        /// and a DUPLICATE error is raised.
        /// </summary>
        public void FlagDuplicates(Document document, bool stemmed, bool giveError)
        {
            SourceElement masterElem;
            UIntArray arrMasterCodes;
            List<SourceElementList> masterLists = new List<SourceElementList>();
            SourceElementList duplicatesToDelete = new SourceElementList();

            // Nothing to group; the Remove of an empty list changes nothing.
            if (this.IsEmpty)
            {
                this.Remove(duplicatesToDelete);
                return;
            }

            SourceElementList nodesToDelete = new SourceElementList();
            SourceElementList newList = new SourceElementList();
            // The head seeds the first group, so it is skipped in the loop below.
            newList.Add(this.Head);
            masterLists.Add(newList);

            foreach (SourceElement element2 in this)
            {
                if (element2 == this.Head) continue;

                bool done = false;

                if (stemmed)
                {
                    // Stem codes are computed once per element and reused against every group
                    // head.
                    element2.GetStemmedWordCodes(out arrMasterCodes);
                }
                else
                {
                    arrMasterCodes = new UIntArray();
                }


                // Groups are tried in creation order, and an element joins only the first group
                // that matches.
                foreach (SourceElementList masterList in masterLists)
                {
                    if (done) break;

                    bool dangleFlagged = false;
                    masterElem = (SourceElement)masterList.Head;

                    // Only one of the two tests runs, chosen by stemmed; a stemmed run never calls
                    // TextMatches.
                    if ((!stemmed && masterElem.TextMatches(element2)) ||
                        (stemmed && masterElem.HasSameStemmedText(arrMasterCodes)))
                    {
                        masterList.Add(element2);
                        done = true;
                        dangleFlagged = true;
                    }
                    // Fallback for a looser text match; the element's text is also added to the
                    // document's SuppressDTFlag list.
                    if (!dangleFlagged && masterElem.CompareText(element2))
                    {
                        // These were supposed to be flagged through protection,
                        // but some sneak through, due to being runs within the
                        // element, which are not tested by TextMatches.
                        // Notification for removing the Quotes
                        string strElemText;
                        element2.GetElementText(out strElemText);
                        document.SuppressDTFlag.Add(strElemText);
                        masterList.Add(element2);

                        done = true;
                    }
                }
                if (!done)
                {
                    // We did not find a match in an existing list,
                    // create a new list and add to it.
                    newList = new SourceElementList();
                    masterLists.Add(newList);
                    newList.Add(element2);
                }
            }

            // Now that we have all our lists, we create errors
            // for duplicate lists that have more than one entry.
            foreach (SourceElementList masterList in masterLists)
            {
                // A single member means no duplicate. Clearing it leaves DuplicatesList unset for
                // that element, and FlagOrphans then checks the element on its own.
                if (masterList.Count == 1)
                {
                    masterList.Clear();
                    continue;
                }

                bool bFirst = true;
                SourceElementList filteredMasterList = new SourceElementList();
                foreach (SourceElement element1 in masterList)
                {
                    // Every member, embedded or not, shares the same group list, which FlagOrphans
                    // later uses.
                    element1.DuplicatesList = masterList;
                    if (element1.InEmbedInstrument == false)
                    {
                        // Do not add a duplicate error that is embedded,
                        // they are necessary during preprocessing but
                        // not for the Job item duplication checking.
                        filteredMasterList.Add(element1);
                    }
                    // The first member stays in this list; the rest are removed when giveError is
                    // true, even when embedded.
                    if (bFirst)
                    {
                        bFirst = !bFirst;
                    }
                    else if (giveError == true)
                    {
                        nodesToDelete.Add(element1);
                    }
                }
                // Add the error only if it has multiple entries.
                if ((giveError == true) && (filteredMasterList.Count > 1))
                {
                    document.MakeError(ErrorType.DUPLICATE, (ElementList)filteredMasterList);
                }

                // Only the filtered copy is cleared; masterList stays alive through
                // DuplicatesList.
                filteredMasterList.Clear();
            }
            this.Remove(nodesToDelete);
        }

        /// <summary>Tests for cross-reference elements whose source location is not referred to by any
        /// cross-reference elements. Called after collecting all elements.</summary>
        /// <param name="document"></param>
        public void FlagOrphans(Document document)
        {
            SourceElementList nodesToDelete = new SourceElementList();

            SourceElementList crossRefList;
            foreach (SourceElement element in this)
            {
                string strElemText;
                element.GetElementText(out strElemText);
                // A grouped element is checked through its whole group: if any member is referred
                // to, no member is flagged.
                if ((null != element.DuplicatesList) && (!element.DuplicatesList.IsEmpty))
                {
                    // This element is part of a duplicated list; it is flagged
                    // only if none of the duplicates are referred-to.
                    crossRefList = element.DuplicatesList;
                    bool hasListCrossRefElements = false;
                    foreach (SourceElement sectionRefElement in crossRefList)
                    {
                        if (hasListCrossRefElements)
                        {
                            break;
                        }
                        if (sectionRefElement.IsReferredTo())
                        {
                            hasListCrossRefElements = true;
                        }
                    }
                    if (!hasListCrossRefElements)
                    {
                        // Each unreferenced group member reaches here, so the same group error is
                        // raised once per member still in this list.
                        document.MakeError(ErrorType.NO_REFERENCE, crossRefList);
                        nodesToDelete.Add(element);
                    }
                }
                else 
                {
                    if (!element.IsReferredTo())
                    {
                        // The Document node does not include any MainNodeList
                        // labels and thus is never referred-to, but all documents
                        // only have one too.
                        if (document.GetChild(0) != element)
                        {
                            document.MakeError(ErrorType.NO_REFERENCE, element);
                            nodesToDelete.Add(element);
                        }
                    }
                }
            }
            this.Remove(nodesToDelete);
        }
    }
}
