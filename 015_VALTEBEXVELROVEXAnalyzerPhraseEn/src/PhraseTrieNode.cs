using System;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    /// <summary>
    /// Managed implementation of the tree node providing functionality for
    /// adding sequences to the trie, and phrase generation and retrieval.
    /// </summary>
    internal sealed class PhraseTrieNode
    {

        #region Core Assets
        /// <summary>
        /// Gets or sets the trie.
        /// </summary>
        /// <value>The trie.</value>
        public PhraseTrie Trie { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag string (e.g. "Talk").</value>
        public string Tag { get; set; }

        /// <summary>
        /// Gets or sets the sentence of the start.
        /// </summary>
        /// <value>The start sentence.</value>
        public int SentStart { get; set; }

        /// <summary>
        /// Gets or sets the number of words in the sequence, including stopwords.
        /// </summary>
        /// <value>Length of the node.</value>
        public int Length { get; set; }


        /// <summary>
        /// A sorted list holding the child nodes
        /// </summary>
        LazyLoadList<PhraseTrieNode> children = new LazyLoadList<PhraseTrieNode>( );

        /// <summary>
        /// Holds the count of the child nodes.
        /// </summary>
        private int childCount;

        /// <summary>
        /// Holds the node's parent
        /// </summary>
        private PhraseTrieNode parent;

        /// <summary>
        /// Holds the startID of the part of the sequence in the node
        /// </summary>
        private int start;

        /// <summary>
        /// Holds the end ID of the part in the sequence in the node
        /// </summary>
        private int end;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PhraseTrieNode"/> class.
        /// Initializes all the variables to 0 or null.
        /// </summary>
        public PhraseTrieNode( )
        {
            this.start = this.end = 0;
            this.parent = null;
            this.Trie = null;
            this.Count = 0;
            this.childCount = 0;
            this.Length = 0;
            this.SentStart = 0;
            this.Tag = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PhraseTrieNode"/> class.
        /// </summary>
        /// <param name="Start">The starting position in the sequence.</param>
        /// <param name="End">The end of the string.</param>
        /// <param name="Parent">The parent node.</param>
        public PhraseTrieNode( int Start, int End, PhraseTrieNode Parent )
            : this( )
        {
            this.start = Start;
            this.end = End;
            this.parent = Parent;
            this.Trie = Parent.Trie;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Adds the sequence to the tree.
        /// </summary>
        /// <param name="tag">The tag string (e.g. "Talk").</param>
        /// <param name="nstart">The start sequence to add.</param>
        /// <param name="nfullStart">The nfull start of the sequence.</param>
        /// <param name="nfullEnd">The nfull end of the sequence.</param>
        /// <param name="nsentstart">The index of the sentence the first word of
        /// the phrase begins.</param>
        /// <returns> </returns>
        /// <remarks>This is the main method to add a sequence to the trie.This
        /// method is called on the root node recursively.</remarks>
        public PhraseTrieNode AddSeq( string tag, int nstart, int nfullStart, int nfullEnd,
                             int nsentstart )
        {
            // Children are kept sorted by their first element, which lets this binary search find
            // the single child that can share a prefix with the new sequence.
            int mid = 0, l = 0, r = this.childCount - 1;
            int nodeLen = this.GetNodeLength( );
            PhraseTrieNode ch = null;
            UIntArray wholedata = this.Trie.ElementSeq;

            while( l <= r )
            {
                mid = ( l + r ) >> 1;
                ch = this.children[ mid ];
                int chStart = ch.start;
                int childIndex = chStart;
                int childEnd = chStart + ch.GetNodeLength( );
                int currIndex = nstart;
                int common_length = 0;
                // Nodes store ranges into ElementSeq, so matching compares the shared array
                // against itself rather than copying words.
                int state = 0;

                // state decision:
                // STATE 1: the child and the sequence are exactly identical
                // STATE 2: the child is fully matched and part of the sequence remains
                // STATE 3: only a common prefix matches - split the child
                // STATE 4: no match and move on right or left depending on greater or lower

                // compare all values
                while( true )
                {
                    // all nodes have been compared
                    if( childIndex == childEnd )
                    {
                        // the remaining seq = length of child
                        if( currIndex == nfullEnd )
                            state = 1;
                        // some remaining part left in seq
                        else
                            state = 2;
                        break;
                    }
                    // the seq has been exhausted
                    else if( currIndex == nfullEnd )
                    {
                        // The new sequence ends inside the child; the child must be split so that
                        // a node ends exactly where the sequence does.
                        state = 3;
                        break;
                    }
                    // no match found
                    else if( wholedata[ currIndex ] != wholedata[ childIndex ] )
                    {
                        // A mismatch after at least one matched element means a partial overlap,
                        // which needs a split; a mismatch on the first element means this child is
                        // the wrong branch.
                        if( childIndex > chStart )
                        {
                            state = 3;
                            break;
                        }
                        else
                        {
                            state = 4;
                            break;
                        }
                    }
                    else
                    {
                        ++childIndex;
                        ++currIndex;
                        ++common_length;
                    }
                }

                switch( state )
                {
                case 1:
                    // CASE 1: The two sequences are exactly identical: aaaaaaa == aaaaaaa
                    // Just increment the count of current seq and exit
                    ++ch.Count;
                    return ch;
                case 2:
                    // CASE 2: The compared seq is entirely finished but search will move on
                    // Step 1: search right in this seq for new seq, if no new right node then add right
                    //            else search between nodes for new seq and if nothing found add in middle
                    int prevCount = ch.Count;
                    PhraseTrieNode added = ch.AddSeq( tag, currIndex, nfullStart, nfullEnd, nsentstart );
                    // The new sequence passes through ch; count it unless a new branch below ch
                    // already did.
                    if( ch.Count == prevCount )
                        ++ch.Count;
                    return added;
                case 3:
                    // CASE 3: The current seq has matched some portion of the child seq
                    // e.g. aaaaaaa matched in =  aaaaaaabbbbb
                    // Step 1: Create new node that will be inserted before the child node
                    // aaaaaaa will be its string value and count will be ch.Count+1
                    int newStart1 = nstart, newEnd1 = currIndex;
                    PhraseTrieNode parent_node = new PhraseTrieNode( newStart1, newEnd1, this );
                    parent_node.Tag = tag;
                    parent_node.SentStart = nsentstart;
                    // Length is measured from the start of the whole phrase, as on the other new
                    // nodes.
                    parent_node.Length = newEnd1 - nfullStart;
                    // The split node stands for every occurrence passing through it: all those
                    // counted in ch plus the new one.
                    parent_node.Count = ch.Count + 1;

                    // Step 2: Add the child node below the parent node
                    // for ex        	bbbbb child
                    ch.start = childIndex;
                    parent_node.AddChild( ch );
                    // Replacing in place keeps the sort order, since the split node starts with
                    // the same first element as ch.
                    this.children[ mid ] = parent_node;

                    // Step 3: If currindex is not equal to seqEnd then create a
                    // right child for the parent node with "aa" in case of the
                    // example
                    if( currIndex == nfullEnd )
                    {
                        // dont create a child with 0 elements
                        return parent_node;
                    }
                    int newStart2 = currIndex, newEnd2 = nfullEnd;
                    PhraseTrieNode node = new PhraseTrieNode( newStart2, newEnd2, parent_node );
                    node.Tag = tag;
                    node.SentStart = nsentstart;
                    // Length counts from the start of the whole phrase, not of this node, so it
                    // includes the elements held by ancestors.
                    node.Length = newEnd2 - nfullStart;
                    node.Count = 1;
                    parent_node.AddChild( node );

                    return node;
                case 4:
                    // CASE 4:  bbbbb + ccccc
                    // compare values in wholedata
                    if( wholedata[ nstart ] < wholedata[ chStart ] )
                        r = mid - 1;
                    else
                        l = mid + 1;
                    break;
                }
            }

            // CASE 0: No node with the first element of sequence was found - put the sequence
            PhraseTrieNode nnode = new PhraseTrieNode( nstart, nfullEnd, this );
            nnode.Tag = tag;
            nnode.SentStart = nsentstart;
            nnode.Length = nfullEnd - nfullStart;
            // This increments the parent's count, not only the new node's, so a node's count also
            // rises when a new branch starts below it.
            ++this.Count;
            nnode.Count = 1;
            this.AddChild( nnode );
            return nnode;
        }


        /// <summary>
        /// Adds every suffix of the sequence to the tree.
        /// </summary>
        /// <param name="tag">The tag string (e.g. "Talk").</param>
        /// <param name="start">The start sequence to add.</param>
        /// <param name="fullEnd">The end of the sequence.</param>
        /// <param name="sentStart">The index of the sentence the first word of
        /// the phrase begins.</param>
        /// <returns> </returns>
        public PhraseTrieNode AddSeqSuffixes( string tag, int start, int fullEnd, int sentStart )
        {
            // For a sequence of 4 elements this adds 4 phrases, starting at offsets 0, 1, 2 and 3,
            // each ending at fullEnd.
            int seqLen = fullEnd - start;
            for( int i = 0; i < seqLen; ++i )
            {
                // nfullStart moves with each suffix, so node lengths are measured from the start
                // of that suffix, and the sentence index is kept as given.
                this.AddSeq( tag, start + i, start + i, fullEnd, sentStart );
            }
            return this;
        }

        /// <summary>
        /// Searches the sequence in the stored tree.
        /// </summary>
        /// <param name="seq">The sequence to look for in the tree.</param>
        /// <param name="start">The start.</param>
        /// <returns>PhraseTrieNode.</returns>
        public PhraseTrieNode FindSeq( UIntArray seq, int start )
        {
            // Here positions index into seq itself, not into ElementSeq, so start is relative to
            // seq.
            int iSeq_length = (int) seq.GetSize( );
            int l = 0, r = this.childCount - 1, mid = 0;
            int n = iSeq_length;
            PhraseTrieNode ch = null;
            UIntArray wholedata = this.Trie.ElementSeq;

            while( l <= r )
            {
                mid = ( l + r ) >> 1;
                ch = this.children[ mid ];
                int chStart = ch.start;
                int childIndex = chStart;
                int childEnd = chStart + ch.GetNodeLength( );
                int currIndex = start;
                int common_length = 0;
                int state = 0;

                // state decision:
                // STATE 1: the child and the sequence are exactly identical
                // STATE 2: the child is fully matched and part of the sequence remains
                // STATE 3: only a common prefix matches - split the child
                // STATE 4: no match and move on right or left depending on greater or lower

                // compare all values
                while( true )
                {
                    // all nodes have been compared
                    if( childIndex == childEnd )
                    {
                        // the remaining seq = length of child
                        if( currIndex == iSeq_length )
                            state = 1;
                        // some remaining part left in seq
                        else
                            state = 2;
                        break;
                    }
                    // the seq has been exhausted
                    else if( currIndex == n )
                    {
                        state = 3;
                        break;
                    }
                    // no match found
                    else if( seq[ currIndex ] != wholedata[ childIndex ] )
                    {
                        if( childIndex > chStart )
                        {
                            state = 3;
                            break;
                        }
                        else
                        {
                            state = 4;
                            break;
                        }
                    }
                    else
                    {
                        ++childIndex;
                        ++currIndex;
                        ++common_length;
                    }
                }

                switch( state )
                {
                case 1:
                    // CASE 1: The two sequences are exactly identical: aaaaaaa == aaaaaaa
                    // Just return the matching node
                    return ch;
                case 2:
                    // CASE 2 The compared seq is entirely finished but search will move on
                    // in the children of the matched node
                    return ch.FindSeq( seq, currIndex );
                case 3:
                    // CASE 3 The current seq has matched some portion of the child seq
                    // e.g. aaaaaaa matched in =  aaaaaaabbbbb
                    // Step 1: Create new node that will be inserted before the child node
                    // aaaaaaa will be its string value and count will be ch.Count
                    int newStart1 = chStart, newEnd1 = childIndex;
                    PhraseTrieNode parent_node = new PhraseTrieNode( newStart1, newEnd1, this );
                    parent_node.Tag = ch.Tag;
                    parent_node.SentStart = ch.SentStart;
                    parent_node.Length = newEnd1 - ch.GetFullStart( );
                    parent_node.Count = ch.Count;

                    // Step 2: Add the child node below the parent node
                    // for ex        	bbbbb child
                    ch.start = childIndex;
                    parent_node.AddChild( ch );
                    this.children[ mid ] = parent_node;
                    if( currIndex == iSeq_length )
                    {
                        // dont create a child with 0 elements
                        return parent_node;
                    }

                    // The search sequence diverges inside the child, so there is no node for it;
                    // the split stays in place anyway.
                    return null;
                case 4:
                    // CASE 4: aaaaaab in aaaaaaabbbbb
                    // code to compare values in wholedata
                    if( seq[ start ] < wholedata[ chStart ] )
                        r = mid - 1;
                    else
                        l = mid + 1;
                    break;
                }
            }

            return null;
        }

        /// <summary>
        /// Generates the phrases.
        /// </summary>
        /// <param name="phrBld">The phrase builder.</param>
        /// <param name="curLen">Length of the current phrase.</param>
        /// <param name="minLen">The min length of a phrase (excluding stop words).</param>
        /// <param name="repeat">The min number of times the phrase must repeat (including stop words).</param>
        /// <returns>System.Int32.</returns>
        public int GeneratePhrases( MasterPhraseBuilder phrBld, int curLen, int minLen,
                           int repeat, int independentRepeat, UIntArray Data )
        {
            // Only non-stop words count towards minLen, and the count accumulates from the root
            // down this path.
            curLen += this.GetLengthWithoutStops( Data );
            int totalChildrenCounts = this.GeneratePhrasesFromChildren( phrBld, curLen, minLen, repeat, independentRepeat, Data );
            // Count minus the counts already reported below gives the occurrences not covered by a
            // longer reported phrase; e.g. Count 5 with children reporting 3 leaves 2 independent
            // occurrences.
            if( curLen >= minLen && Count >= repeat && ( Count - totalChildrenCounts ) >= independentRepeat)
            {
                phrBld.CreatePhrase( this );
                // Returning Count here tells the parent that all these occurrences are already
                // covered by a phrase.
                return Count;
            }
            else
                return totalChildrenCounts;
        }

        /// <summary>
        /// Gets the whole sequence from the start of the Trie to the current node.
        /// </summary>
        /// <param name="wordseq">The complete word sequence made up of the node's string (whole).</param>
        public void GetWholeSeq( UIntArray wordseq )
        {
            // Get the parents data, if any
            if( parent != null )
                parent.GetWholeSeq( wordseq );

            // Get the current node's data
            UIntArray wholedata = Trie.ElementSeq;
            for( int i = start; i < end; ++i )
            {
                wordseq.Add( wholedata[ i ] );
            }
        }

        /// <summary>
        /// Gets the whole group sequence from the start of the Trie to the current node.
        /// </summary>
        /// <param name="groupseq">The complete group sequence made up of the node's string (whole).</param>
        public void GetWholeGroupSeq( UIntArray groupseq )
        {
            // Get the parents data, if any
            if( parent != null )
                parent.GetWholeGroupSeq( groupseq );

            // Get the current node's data
            UIntArray wholedata = Trie.GroupSeq;
            for( int i = start; i < end; ++i )
            {
                groupseq.Add( wholedata[ i ] );
            }
        }

        /// <summary>
        /// Gets the whole attribute sequence.
        /// </summary>
        /// <param name="attrseq">The attrseq.</param>
        public void GetWholeAttrSeq( ref UIntArray attrseq )
        {
            // Get the parents data, if any
            if( parent != null )
                parent.GetWholeAttrSeq( ref attrseq );

            // Get the current node's data
            UIntArray wholedata = Trie.AttributeSeq;
            for( int i = start; i < end; ++i )
            {
                attrseq.Add( wholedata[ i ] );
            }
        }
        #endregion

        /// <summary>
        /// Adds the child node - this is done in sorted order.
        /// </summary>
        /// <param name="childnode">The childnode.</param>
        private void AddChild( PhraseTrieNode childnode )
        {
            ++childCount;
            childnode.parent = this;
            // The first child needs no position search.
            if( childCount == 1 )
            {
                children.AddHead( childnode );
                return;
            }

            PhraseTrieNode nthchildNode = null;
            UIntArray nthwordseq = childnode.Trie.ElementSeq;
            UIntArray thiswordseq = nthwordseq;
            uint elem = thiswordseq[ childnode.start ];
            // Scans from the last child backwards and inserts after the first one whose leading
            // element is not greater, so equal keys keep insertion order and the list stays sorted
            // for the binary searches.
            for( int i = childCount - 1; i > 0; --i )
            {
                nthchildNode = children[ i - 1 ];
                if( nthwordseq[ nthchildNode.start ] <= elem )
                {
                    children.Insert( i, childnode );
                    return;
                }
            }
            children.AddHead( childnode );
        }


        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <returns>System.Int32.</returns>
        private int GetNodeLength( )
        {
            return this.end - this.start;
        }

        /// <summary>
        /// Gets the full start.
        /// </summary>
        /// <returns>System.Int32.</returns>
        private int GetFullStart( )
        {
            // Length is measured from the start of the whole phrase, so end minus Length gives the
            // phrase's first index in ElementSeq.
            return this.end - this.Length;
        }

        /// <summary>
        /// Generates the phrases from children.
        /// </summary>
        /// <param name="phrBld">The phrase builder.</param>
        /// <param name="curLen">Length of the current phrase.</param>
        /// <param name="repeat">The min number of times the phrase must repeat (including stop words).</param>
        /// <returns>System.Int32.</returns>
        private int GeneratePhrasesFromChildren( MasterPhraseBuilder phrBld, int curLen, int minLen,
                                       int repeat, int independentRepeat, UIntArray Data )
        {
            int totalChildrenCounts = 0;
            if( this.children != null )
            {
                for( int i = 0; i < childCount; i++ )
                {
                    totalChildrenCounts +=
                        children[ i ].GeneratePhrases( phrBld, curLen, minLen, repeat, independentRepeat, Data );
                }
            }
            return totalChildrenCounts;
        }

        /// <summary>
        /// Gets the length of a node that doesn't include stop words.
        /// </summary>
        /// <returns>Node length without stop words.</returns>
        private int GetLengthWithoutStops(UIntArray Data)
        {
            // With no group data, group IDs fall back to element IDs by sharing the same array, so
            // later group inserts also write into ElementSeq.
            if( Trie.GroupSeq.GetSize( ) == 0)
                Trie.GroupSeq = Trie.ElementSeq;
            int len = 0;
            uint word;
            UIntArray wholedata = Trie.GroupSeq;
            for (int i = this.start; i < this.end; ++i)
            {
                word = wholedata[i];
                // Words whose group ID is in Data are treated as stop words and not counted.
                if (!Data.Contains(word))
                    ++len;
            }
            return len;
        }
    } // class
}
