/*
 * A map entry located by a single integer position, which can be compared, measured and offset
 * against other entries of the same kind, and linked to neighbours through settable Prev and Next
 * references. Comparison and distance both subtract positions, so entries order by ascending
 * position.
 */
#region Using Directives

using System;

#endregion

namespace Minerex.West.Ffc.FfcUtilities
{
    #region Using Directives

    #endregion

    /// <summary>
    ///     Map entry given by a plain position.
    /// </summary>
    public class PosEntry : IMapEntry, IComparable
    {
        public PosEntry(int iPos)
        {
            _iPos = iPos;
        }

        public int CompareTo(Object other)
        {
            // Casts other to PosEntry, so comparing with any other type throws
            // InvalidCastException; the sign follows position order, e.g. 5 against 3 gives 2.
            return _iPos - ((PosEntry) other)._iPos;
        }

        public bool IsDistanceKnown(IMapEntry other)
        {
            // Every pair counts as measurable, since DistanceFrom needs only the two positions.
            return true;
        }

        public int DistanceFrom(IMapEntry other)
        {
            // Signed distance from other to this entry: entry 10 from entry 4 gives 6, and from
            // entry 14 gives -4.
            return _iPos - ((PosEntry) other)._iPos;
        }

        public IMapEntry Next
        {
            set { _Next = value; }
            get { return _Next; }
        }

        public IMapEntry Prev
        {
            set { _Prev = value; }
            get { return _Prev; }
        }

        /// <summary>
        ///     Return a PosEntry with _iPos + theDistance; this entry itself
        ///     if theDistance is 0.
        /// </summary>
        public IMapEntry AddDistance(int theDistance)
        {
            if (theDistance == 0)
            {
                return this;
            }
            // The new entry starts unlinked, with Prev and Next null.
            return new PosEntry(_iPos + theDistance);
        }

        public override string ToString()
        {
            return _iPos.ToString();
        }

        private IMapEntry _Prev;
        private IMapEntry _Next;

        /// <summary>
        ///     Return this PositionEntry's position.
        /// </summary>
        public int Pos
        {
            get { return _iPos; }
        }

        private readonly int _iPos;
    }
}
