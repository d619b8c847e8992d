namespace VALTEBEX.VELROVEX.Analyzer.Rules
{
    /// <summary>
    /// Has no members yet; the constructor only allows instances to be created.
    /// </summary>
    internal class RuleFactory
    {
        /// <summary>
        /// Constructor for the Factory class
        /// </summary>
        public RuleFactory()
        {
        }
    }
}
