namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    internal static class IntExtensions
    {
        /// <summary>The value less one, e.g. a count turned into the last index.</summary>
        public static void Dec(this int value, out int decremented)
        {
            decremented = value - 1;
        }
    }
}
