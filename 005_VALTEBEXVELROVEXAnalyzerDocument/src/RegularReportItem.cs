/*
 * Three item kinds numbered 0 to 2; FINANCIAL is the default.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public enum RegularReportItem
    {
        FINANCIAL,
        EXHIBIT,
        RISK_FACTOR
    }

}
