/*
 * Exposes ApplyRules, the entry point that receives an IDocument for rule application.
 */
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Rules
{
    public class RulesEngine
    {
        public RulesEngine()
        {
        }

        public void ApplyRules(IDocument document)
        {
          
        }
    }
}
