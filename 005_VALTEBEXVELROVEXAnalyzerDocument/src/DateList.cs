using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>Contains a list of dates</summary>
    public class DateList : MainElementList
    {
        #region ========== P R O P E R T I E S ==========

        /// <summary>Get element at given index</summary>
        /// <param name="index">zero-based index</param>
        /// <returns>Element at given index</returns>
        public new Date this[int index]
        {
            // This hides the base indexer, so a caller gets typed Date access only through a
            // DateList reference and not through a MainElementList reference.
            get { return this.ItemAs<Date>(index); }
        }

        /// <summary>returns head as Date</summary>
        public new Date Head
        {
            get { return this.HeadAs<Date>(); }
        }

        /// <summary>returns tail as Date</summary>
        public new Date Tail
        {
            get { return this.TailAs<Date>(); }
        }

        #endregion

        #region ========== C O N S T R U C T O R S ==========

        /// <summary>Default Constructor</summary>
        public DateList()
            : base()
        {
        }

        /// <summary>Constructor: copy from the given main element list</summary>
        /// <param name="aMainList">list to copy from</param>
        public DateList(MainElementList aMainList)
            : base()
        {
            // The cast selects the LazyLoadList overload of CopyFrom, so the elements are taken
            // from aMainList as plain Elements.
            base.CopyFrom((LazyLoadList<Element>)aMainList);
        }
        #endregion

        #region ========== F I N E ==========

        /// <summary>Find date within the given file location</summary>
        /// <param name="srcLocation">source search location</param>
        /// <param name="pos">If an within match is found, return the position of the Date</param>
        public new Date FindWithinLocation(Location srcLocation, out int pos)
        {
            // The cast throws InvalidCastException if the matched element is not a Date.
            return (Date)base.FindWithinLocation(srcLocation, out pos);
        }

        /// <summary>Find date location within given source location range</summary>
        /// <param name="srcLocation">source location</param>
        /// <returns>A location overlapping with given source location</returns>
        public new Date FindLocationWithin(Location srcLocation, out int pos)
        {
            // The same cast rule applies here: the list may hold only Date elements.
            return (Date)base.FindLocationWithin(srcLocation, out pos);
        }

        #endregion
    }
}
