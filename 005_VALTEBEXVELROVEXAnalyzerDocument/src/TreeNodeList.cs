using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>TreeNodeList is a list of TreeNodes, no different from any
	/// other list except for the niceties that the LazyLoadList provides for free.
	/// This provides the data container for the "children" of each TreeNode.
	///</summary>
    public class TreeNodeList : LazyLoadList<TreeNode>
    {
        #region constructors & copy methods
        public TreeNodeList() : base() { }
        #endregion
	}
}
