/*
 * Stack of NumerationNode objects that adds nothing to LazyLoadStack beyond fixing the element
 * type.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class NumerationNodeStack :
        LazyLoadStack<NumerationNode>
    {
        #region Constructors

        public NumerationNodeStack()
            : base()
        { }

        #endregion
    }
}
