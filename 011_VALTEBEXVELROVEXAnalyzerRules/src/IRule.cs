/*
 * Rule contract: identifying names, an Init step, and Apply returning a RuleStatus.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Rules
{
    internal interface IRule
    {
        string RulesetName { get; }
        string Name { get; }
        void Init();
        RuleStatus Apply();
    }
}
