using System;
using System.Collections.Concurrent;

namespace VALTEBEX.VELROVEX.Analyzer.Common
{
    /// <summary>The work one drone runs (DroneHive): errors go to the shared queue.</summary>
    public delegate void DroneTaskDelegate(object hiveContext, ConcurrentQueue<Exception> errors);
}
