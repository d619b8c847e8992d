/*
 * Outcome states a rule reports. Numbering starts at 1, leaving 0 unnamed.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Rules
{
    public enum RuleStatus
    {
        Created = 1,
        Applied = 2,
        NotApplied = 3,
        Error = 4
    }
}
