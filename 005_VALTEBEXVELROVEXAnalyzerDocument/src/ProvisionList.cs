using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// The provisions of a document, an instrument or a sub-instrument, in reading order.
    /// </summary>
    public class ProvisionList : LazyLoadList<Provision>
    {
    }
}
