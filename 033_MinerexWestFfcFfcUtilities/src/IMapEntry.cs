/*
 * Comparable entry linked to neighbours through Next and Prev, able to measure and add integer
 * distances between entries.
 */
using System;

namespace Minerex.West.Ffc.FfcUtilities
{
    public interface IMapEntry : IComparable
    {
        IMapEntry Next { get; set; }
        IMapEntry Prev { get; set; }

        String ToString();

        Boolean IsDistanceKnown(IMapEntry theOther);

        Int32 DistanceFrom(IMapEntry theOther);

        IMapEntry AddDistance(Int32 theDistance);
    }
}
