/*
 * Joins the saved lines, from head to tail, into one string separated by Environment.NewLine.
 */
using System;
using System.Text;

namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    internal class DPSGMLineList : DocList
    {
        public string OverAllText { get; set; }

        public void CreateOverallText()
        {
            int numberOfLines = 0;
            StringBuilder sb = new StringBuilder();
            for (DPSGMLine curlineNode = this.GetHeader() as DPSGMLine;
                                    curlineNode!=null; curlineNode = curlineNode.GetNext(1) as DPSGMLine)
            {
                // numberOfLines adds up line lengths, so a separator is written only once earlier
                // lines have produced at least one character.
                if (numberOfLines > 0)
                {
                    sb.Append(Environment.NewLine);
                }
                sb.Append(curlineNode.CurLine);
                numberOfLines += curlineNode.CurLine.Length;
            }
            // With no lines, OverAllText keeps its previous value.
            if (sb.Length > 0)
            {
                this.OverAllText = sb.ToString();
            }

        }
    }
}
