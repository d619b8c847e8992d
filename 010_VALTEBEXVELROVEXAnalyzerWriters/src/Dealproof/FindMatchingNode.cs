/*
 * Flattens an outline tree into a lazy depth-first pre-order sequence, yielding each node before
 * its descendants and visiting children in list order.
 */
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public static class FindMatchingNode
    {
        public static IEnumerable<OutlineNode> GetTreeNodes(this OutlineNode rootNode)
        {
            yield return rootNode;

            foreach (OutlineNode child in rootNode.Children)
            {
                // Each recursion level adds a nested iterator, so deep trees pass every yielded
                // node up through all enclosing levels.
                foreach (var grandchild in GetTreeNodes(child))
                {
                    yield return grandchild;
                }
            }
        }
    }
}
