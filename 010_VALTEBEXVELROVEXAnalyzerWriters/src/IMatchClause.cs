/*
 * Tests whether a tree node matches a clause node of either schema's clause type, with the clause
 * passed by reference and a body-writing flag.
 */
using Gsi = VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Gsi;
using Kmt = VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Kmt;
using VALTEBEX.VELROVEX.Analyzer.Document;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    public interface IMatchClause
    {
        bool Match(TreeNode treeNode, ref Gsi.clause node, bool isWriteBody);
        bool Match(TreeNode treeNode, ref Kmt.FileDocumentSubDocumentClause node, bool isWriteBody);
    }
}
