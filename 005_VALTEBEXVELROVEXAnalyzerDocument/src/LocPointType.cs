/*
 * Only two values exist, start (0) and end (1); End, EndPoint and locPointEnd are all the same
 * value.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum LocPointType { locPointStart, locPointEnd,
 StartPoint = locPointStart, EndPoint = locPointEnd, End = locPointEnd }
}
