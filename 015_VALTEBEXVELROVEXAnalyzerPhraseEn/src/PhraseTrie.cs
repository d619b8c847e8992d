using System;
using VALTEBEX.VELROVEX.Analyzer.Common;

using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    /// <summary>
    /// Managed implentation of a trie, providing phrase generation functionality.
    /// </summary>
    internal sealed class PhraseTrie
    {
        #region Core assets

        /// <summary>
        /// Gets the element sequence.
        /// </summary>
        /// <value>The element sequence.</value>
        public UIntArray ElementSeq { get; set; }

        /// <summary>
        /// Gets the group sequence.
        /// </summary>
        /// <value>The group sequence.</value>
        public UIntArray GroupSeq { get; set; }

        /// <summary>
        /// Gets the attribute sequence.
        /// </summary>
        /// <value>The attribute sequence.</value>
        public UIntArray AttributeSeq { get; set; }

        /// <summary>
        /// The trie root node.
        /// </summary>
        private PhraseTrieNode root;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PhraseTrie"/> class.
        /// </summary>
        public PhraseTrie( )
        {
            // The trie's nodes hold only index ranges into these shared arrays, so the arrays must
            // exist before any node is created and must only ever grow while nodes refer to them.
            ElementSeq = new UIntArray( );
            GroupSeq = new UIntArray( );
            AttributeSeq = new UIntArray( );
            Clear();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Adds in a subsequence as the array of IDs from start to end.
        /// </summary>
        /// <param name="seq">The element sequence.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="groupSeq">The group sequence.</param>
        /// <param name="attSeq">The attribute sequence.</param>
        /// <param name="start">The start.</param>
        /// <param name="sentstart">The sentstart.</param>
        /// <param name="fullstart">The full start.</param>
        /// <returns>PhraseTrieNode.</returns>
        public PhraseTrieNode AddSeq( UIntArray seq, string tag, UIntArray groupSeq, UIntArray attSeq,
                             int start, int sentstart, int fullstart )
        {
            // Each added sequence is appended at the end of ElementSeq; insertAt is the offset
            // that turns sequence-relative positions into positions in the shared array, e.g. with
            // 10 stored elements, start 2 becomes 12.
            int insertAt = ElementSeq.GetSize( );
            ElementSeq.InsertAt( insertAt, seq );
            // Group and attribute data are inserted at the same offset so that index i means the
            // same word in all three arrays; when null, that array falls out of step with
            // ElementSeq for later sequences.
            if( groupSeq != null )
                GroupSeq.InsertAt( insertAt, groupSeq );
            if( attSeq != null )
                AttributeSeq.InsertAt( insertAt, attSeq );
            // The end passed is the new total size, so the phrase always runs to the end of the
            // just-appended sequence.
            return root.AddSeq( tag, insertAt + start, insertAt + fullstart, ElementSeq.GetSize( ), sentstart );
        }

        /// <summary>
        /// Adds in all suffixes of a subsequence as the array of IDs from start to end.
        /// </summary>
        /// <param name="seq">The element sequence.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="groupSeq">The group sequence.</param>
        /// <param name="attSeq">The attribute sequence.</param>
        /// <param name="start">The start.</param>
        /// <param name="sentstart">The sentstart.</param>
        /// <returns>PhraseTrieNode.</returns>
        public PhraseTrieNode AddSeqSuffixes( UIntArray seq, string tag, UIntArray groupSeq, UIntArray attSeq,
                             int start, int sentstart )
        {
            int insertAt = ElementSeq.GetSize( );
            ElementSeq.InsertAt( insertAt, seq );
            if( groupSeq != null )
                GroupSeq.InsertAt( insertAt, groupSeq );
            if( attSeq != null )
                AttributeSeq.InsertAt( insertAt, attSeq );
            // Every suffix from start to the end of seq is added, each counted separately, so a
            // repeated phrase anywhere in the sequence gains a node.
            return root.AddSeqSuffixes( tag, insertAt + start, insertAt + seq.GetSize( ), sentstart );
        }

        /// <summary>
        /// Searches the sequence in the stored tree.
        /// </summary>
        /// <param name="seq">The sequence to look for in the tree.</param>
        /// <param name="start">The start.</param>
        /// <returns>PhraseTrieNode.</returns>
        public PhraseTrieNode FindSequence( UIntArray seq, int start )
        {
            return root.FindSeq( seq, start );
        }

        /// <summary>
        /// Generates the phrases.
        /// </summary>
        /// <param name="phrBld">The phrase builder.</param>
        /// <param name="curLen">The current length of the phrase.</param>
        /// <param name="minLen">The min length of a phrase (excluding stop words).</param>
        /// <param name="repeat">The min number of times the phrase must repeat (including stop words).</param>
        /// <returns>System.Int32.</returns>
        public int GeneratePhrases( MasterPhraseBuilder phrBld, int curLen, int minLen, int repeat, int independentRepeat, UIntArray Data )
        {
            // The root covers no elements, so the stop-word-free length starts from curLen as
            // given.
            return root.GeneratePhrases( phrBld, curLen, minLen, repeat, independentRepeat, Data );
        }

        /// <summary>
        /// Clears the Trie and initializes the root node
        /// </summary>
        public void Clear( )
        {
            // Clearing the arrays without replacing the root would leave nodes pointing at indices
            // that no longer exist, so both happen together.
            ElementSeq.RemoveAll( );
            GroupSeq.RemoveAll( );
            AttributeSeq.RemoveAll( );
            this.root = new PhraseTrieNode( );
            // Child nodes copy Trie from their parent, so the root must have it set before the
            // first insertion.
            this.root.Trie = this;
        }
        #endregion
    }
}
