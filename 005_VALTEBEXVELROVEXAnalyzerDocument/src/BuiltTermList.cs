using VALTEBEX.VELROVEX.Analyzer.Jargon;
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// This class manages a list of BuiltTerm elements.
    /// </summary>
    public class BuiltTermList : MainElementList
    {
        #region Constructors
        public BuiltTermList()
        {
        }

        /// <summary>
        /// The copy is filled from the given list at construction, so later changes to the source
        /// list are not seen here unless CopyFrom shares elements by reference.
        /// </summary>
        public BuiltTermList(MainElementList aMainList)
        {
            CopyFrom(aMainList);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Provide the first element as a BuiltTerm object.
        /// </summary>
        public BuiltTerm Head { get { return HeadAs<BuiltTerm>(); } }

        /// <summary>
        /// Provide the last element as a BuiltTerm object.
        /// </summary>
        public BuiltTerm Tail { get { return TailAs<BuiltTerm>(); } }
        #endregion

        #region Indexer
        /// <summary>
        /// Provide a BuiltTerm object from the list.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public new BuiltTerm this[int index] { get { return ItemAs<BuiltTerm>(index); } }
        #endregion

        #region Find Methods
        /// <summary>
        /// Delegate to MainElementList.FindWithinLocation & return BuiltTerm object.
        /// </summary>
        /// <param name="srcLocation"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public BuiltTerm FindWithinLocation(Location srcLocation, out int pos)
        {
            // The cast assumes every element in this list is a BuiltTerm; any other element type
            // in the list throws InvalidCastException here rather than returning null.
            return (BuiltTerm)base.FindWithinLocation(srcLocation, out pos);
        }

        /// <summary>
        /// Delegate to MainElementList.FindLocationWithin & return BuiltTerm object.
        /// </summary>
        /// <param name="srcLocation"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public BuiltTerm FindLocationWithin(Location srcLocation, out int pos)
        {
            return (BuiltTerm)base.FindLocationWithin(srcLocation, out pos);
        }

        /// <summary>
        /// Delegate to MainElementList.FindLastLocationWithin & return BuiltTerm object.
        /// </summary>
        /// <param name="srcLocation"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public BuiltTerm FindLastLocationWithin(Location srcLocation, ref int pos)
        {
            // pos is passed by ref, so the caller's starting value matters to the search and is
            // overwritten with the found position.
            return (BuiltTerm)base.FindLastLocationWithin(srcLocation, ref pos);
        }

        /// <summary>
        /// Delegate to MainElementList.FindLocation & return BuiltTerm object.
        /// </summary>
        /// <param name="bFindStart"></param>
        /// <param name="srcLocPoint"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public BuiltTerm FindLocation(bool bFindStart, Point srcLocPoint, ref int pos)
        {
            return (BuiltTerm)base.FindLocation(bFindStart, srcLocPoint, ref pos);
        }

        /// <summary>
        /// Delegate to MainElementList.FindExactLocation & return BuiltTerm object.
        /// </summary>
        /// <param name="srcLocation"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public BuiltTerm FindExactLocation(Location srcLocation, out int pos)
        {
            return (BuiltTerm)base.FindExactLocation(srcLocation, out pos);
        }

        /// <summary>
        /// Look for BuiltTerms whose locations are within the range of the parmeter.
        /// All found are added to parm list.  If any found, return true, else false.
        /// </summary>
        /// <param name="srcLocation">Provided</param>
        /// <param name="aList">BuiltTermList contained in given Location</param>
        /// <returns>true if any found, else false</returns>
        public bool FindAllWithinLocation(Location srcLocation, ref BuiltTermList aList)
        {
            // Results are appended to aList without clearing it, so a caller reusing a list gets
            // the old entries plus the new ones, and the return value only reports what this call
            // added.
            bool bFound = false;

            foreach (BuiltTerm aBT in this)
            {
                Location aLoc = aBT.Location;

                // A term whose location equals srcLocation exactly is excluded, so only terms
                // strictly inside the given range are collected.
                if (aLoc.ContainedIn(srcLocation) && aLoc != srcLocation)
                    { aList.Add(aBT); if (!bFound) bFound = true; }
            }

            return bFound;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Return true if the list contains a human name.
        /// </summary>
        /// <returns></returns>
        public bool ContainsHumanName()
        {
            // Only category B or C terms are checked; a human-name jargon on any other category is
            // ignored.
            bool bFound = false;

            foreach (BuiltTerm aBuiltTerm in this)
            {
                // Stops at the first match; the flag is checked at the top of the loop, so the
                // matching term is the last one logged.
                if (bFound)
                    break;

                if (aBuiltTerm.IsBuiltTermCategoryB() || aBuiltTerm.IsBuiltTermCategoryC())
                {
                    if (Logger.Logger.IsStageLogged(Shared.LogStage.LOG_STAGE_17))
                        Logger.Logger.LogStageFormat(Shared.LogStage.LOG_STAGE_17, @"B OR C CAT: {0}", aBuiltTerm.GetElementText());

                    Jargon aBTCatJargon = aBuiltTerm.FindBTCategory();

                    // FindBTCategory may return null, which counts as not a human name.
                    if (aBTCatJargon != null && aBTCatJargon.HasAnyOfTypes(JargonType.HumanNameJargon))
                        bFound = true;
                }
            }

            return bFound;
        }
        #endregion
    }
}
