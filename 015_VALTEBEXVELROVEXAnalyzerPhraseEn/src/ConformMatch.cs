/*
 * Records one approximate occurrence of a master phrase in a tagged sequence: its start index,
 * inclusive length, path cost and a text summary.
 */
namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class ConformMatch
    {
        public string Tag { get; set; }
        public uint Start { get; set; }
        public uint Length { get; set; }
        public uint Cost { get; set; }
        public MasterPhrase MasterPhrase { get; set; }
        /// <summary>
        /// The constructor leaves this unset; FindAllMatches fills it after construction.
        /// </summary>
        public string EditSequence { get; set; }

        public ConformMatch(MasterPhrase mPhrase, string tag, uint start, uint length, uint cost)
        {
            this.MasterPhrase = mPhrase;
            this.Tag = tag;
            this.Start = start;
            this.Length = length;
            this.Cost = cost;
        }
    }
}
