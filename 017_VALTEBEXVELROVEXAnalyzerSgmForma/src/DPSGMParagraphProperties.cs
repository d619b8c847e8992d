/*
 * Holds a paragraph's current layout: first-line indent, left and right margins in columns, and
 * the alignment letters from the 'j' tag. Update reads 'j', 'lm', 'rm' and 'dlm' tags and turns
 * their numbers into columns.
 */
using System;

namespace VALTEBEX.VELROVEX.Analyzer.SgmFormatter
{
    internal sealed class DPSGMParagraphProperties
    {
        public long Indent { get; set; }
        public long LeftMargin { get; set; }
        public long RightMargin { get; set; }
        public char[] Align { get; set; }
        //contructor
        public DPSGMParagraphProperties()
        {
            this.Indent = this.LeftMargin = this.RightMargin = 0;
            Align = new char[2];
            // The default '\0' is treated as left alignment by ApplyAlignment.
            this.Align[0] = this.Align[1] = '\0';
        }
        internal void Update(DPSGMParser parser)
        {
            if (parser.IsTagMatched("j"))
            {
                this.Align = DPSGM.GetTagValue(parser.m_Tag).ToCharArray();
            }
            else if (parser.IsTagMatched("lm"))
            {
                // Negative values are clamped to 0 after rounding.
                this.LeftMargin = Math.Max(0, DivideValue(Convert.ToInt64(DPSGM.GetTagValue(parser.m_Tag))));
            }
            else if (parser.IsTagMatched("rm"))
            {
                this.RightMargin = Math.Max(0, DivideValue(Convert.ToInt64(DPSGM.GetTagValue(parser.m_Tag))));
            }
            else if (parser.IsTagMatched("dlm"))
            {
                this.Indent = Math.Max(0, DivideValue(Convert.ToInt64(DPSGM.GetTagValue(parser.m_Tag))));
            }
        }
        //finds the returns the value in round once the number is divided
        private long DivideValue(long tagValue)
        {
            // Rounds to the nearest column, with exact halves rounding down: 288 gives 2, 360
            // gives 2 (remainder 72 is not more than half) and 361 gives 3.
            long result = tagValue / DPSGMConstants.BLANKWIDTH;
            if (2 * (tagValue % DPSGMConstants.BLANKWIDTH) > DPSGMConstants.BLANKWIDTH)
            {
                result++;
            }
            return result;
        }
    }
}
