using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// A list of flags built on ElementList. The typed accessors cast each item to Flag, so only
    /// Flag objects should be added.
    /// </summary>
    public class FlagList : ElementList
    {
        //
        // indexed accessors.
        //

        /// <summary>
        /// pops out a reference to the n'th item in this FlagList.
        /// (note that this function must take a count of 1, not a zero-based index).
        /// </summary>
        /// <param name="index">index of flag to pop out.</param>
        /// <returns></returns>
        public new Flag this[int index] => ItemAs<Flag>(index);

        /// <summary>
        /// pops out a reference to the first element in this ElementList.
        /// </summary>
        /// <returns></returns>
        public new Flag Head => HeadAs<Flag>();

        /// <summary>
        /// pops out a reference to the last element in this ElementList.
        /// </summary>
        /// <returns></returns>
        public new Flag Tail => TailAs<Flag>();

        /// <summary>
        /// adds the flag, or refreshes the errors of a matching flag in the old list.
        /// </summary>
        /// <param name="oldFlagList">Previously found flags.</param>
        /// <param name="flag">Flag to add.</param>
        public void AddFlag(FlagList oldFlagList, Flag flag)
        {
            // A match is found with ==, which uses Equals(Flag). Both flags must agree on the
            // error type, the flag type, StillHere and the element list.
            foreach (Flag item in oldFlagList)
            {
                if (item == flag)
                {
                    // The old flag survives, marked as still found, and takes the new flag's
                    // elements. The new flag is then dropped.
                    item.StillHere = true;
                    var errorsList = item.ErrorList;
                    errorsList.Clear();
                    errorsList.CopyFrom(flag.ErrorList);

                    return;
                }
            }

            // Only flags with no match in the old list are added.
            Add(flag);
        }

        /// <summary>
        /// sorts the flag list on the basis of the locations of the error instances inside each flag.
        /// </summary>
        public void SortByLocation()
        {
            // An empty list is left untouched.
            if (Count <= 0) return;

            IComparer<Element> comparer = new CompareFlagsByLocation();
            Sort(comparer);
        }
       
        /// <summary>
        /// sorts the instances of each flag and removes the flags that should not be kept.
        /// </summary>
        public void SortInstances()
        {
            // Flags to drop are collected first and removed after the loop. Removing during the
            // foreach would change the list while it is being enumerated.
            var removedList = new FlagList();

            foreach (Flag flag in this)
            {
                // This also reorders each flag's own elements, even for flags that are kept.
                if (flag.SortInstances())
                    continue;
                
                foreach (Element e in flag.ErrorList)
                {
                    // Dropped flags are detached from their elements so no element points at a
                    // removed flag.
                    e.ClearErrorFlag();
                }
                removedList.Add(flag);
            }

            Remove(removedList);
        }

    }

    /// <summary>
    /// compare function for sorting flags by location.
    /// </summary>
    public sealed class CompareFlagsByLocation : IComparer<Element>
    {
        /// <summary>
        /// helper predicate for x is less than  y.
        /// </summary>
        public int Compare(Element x, Element y)
        {
            // Both items must be Flags with at least one element. The comparison uses the first
            // element's location after that flag's own sort.
            Location xLoc = ((Flag)x).ErrorList.Head.Location;
            Location yLoc = ((Flag)y).ErrorList.Head.Location;

            if (xLoc < yLoc)
                return -1;

            // This relies on Location's < and == operators agreeing, so that exactly one of -1, 0
            // or 1 holds for any pair.
            if (xLoc == yLoc)
                return 0;

            return 1;
        }
    }

    /// <summary>
    /// compare function for sorting flags list by phrase
    /// </summary>
    public sealed class ComparePhrasesFlags : IComparer<Element>
    {
        /// <summary>
        /// helper predicate for x is less than  y.
        /// </summary>
        public int Compare(Element x, Element y)
        {
            // The first element of each flag must be a CrossReference whose Source is a
            // MasterPhrase, otherwise the cast throws.
            MasterPhrase masterX =
                (MasterPhrase)((CrossReference)((Flag)x).ErrorList.Head).Source;
            
            MasterPhrase masterY =
                (MasterPhrase)((CrossReference)((Flag)y).ErrorList.Head).Source;

            string masterXAsString;
            masterX.GetElementText(out masterXAsString);
            string masterYAsString;
            masterY.GetElementText(out masterYAsString);

            // The comparison is ordinal and ignores case, so "Term" and "TERM" sort as equal.
            return string.Compare(masterXAsString,
                   masterYAsString,
                   System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
