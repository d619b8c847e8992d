/*
 * One finished output line, stored as a node of the line list.
 */
namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    internal class DPSGMLine : DocCell
    {
        public string CurLine
        {
            get;
            set;
        }
        public DPSGMLine(string curLine)
        {
            CurLine = curLine;
        }
    }
}
