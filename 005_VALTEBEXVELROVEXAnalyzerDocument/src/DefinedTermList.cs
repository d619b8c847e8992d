using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// This class manages a list of DefinedTerm elements.
    /// </summary>
    public class DefinedTermList : CrossReferenceList
    {
        public new DefinedTerm this[int index]
        {
            get { return ItemAs<DefinedTerm>(index); }
        }
    }
}
