using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Exception = System.Exception;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
    /// <summary>
    /// Collects text with a leading run of spaces, one per Indentation unit, before each appended
    /// piece.
    /// </summary>
    public class ToStringHelper
    {
        private int m_indentation;
        private StringBuilder m_bldr;

        public int Indentation
        {
            get { return m_indentation; }
            set { m_indentation = value; }
        }

        public ToStringHelper()
        {
            m_bldr = new StringBuilder();
        }

        public void Append(string s)
        {
            AddIndents();
            m_bldr.Append(s);
        }

        public void AppendLine(string s)
        {
            AddIndents();
            m_bldr.Append(s);
            m_bldr.Append("\r\n");
        }

        public override string ToString()
        {
            return m_bldr.ToString();
        }

        private void AddIndents()
        {
            for (int i = 0; i < Indentation; ++i)
                m_bldr.Append(" ");
        }
    }

    /// <summary>
    /// Trie_class
    /// </summary>
    public class Trie : AnalyzerObject
    {
        private bool m_storesInts;

        public bool StoresInts
        {
            get { return m_storesInts; }
            set { m_storesInts = value; }
        }

        public bool StoresData
        {
            get { return !m_storesInts; }
        }

        private TrieNode m_root;

        public TrieNode Root
        {
            get { return m_root; }
        }

        private AnalyzerObject m_source;

        public AnalyzerObject Source
        {
            get { return m_source; }
        }

        private UIntArray m_Sequence = new UIntArray();

        public UIntArray Sequence
        {
            get { return m_Sequence; }
        }

        // helper array reused for string conversions to avoid
        // continual array allocation
        private UIntArray m_IntArray = new UIntArray();

        public Trie()
            : this(true, null)
        {
        }

        public Trie(bool storesInts, AnalyzerObject pSource)
        {
            m_storesInts = storesInts;
            m_source = pSource;
            Init();
        }

        public void Clear()
        {
            m_root.Clear();
            if (m_source != null)
                m_source.Dispose();
            m_source = null;
            m_Sequence.RemoveAll();
        }

        public override void Dispose()
        {
            //before trie is destroyed, delete new'ed items that are passed in
            m_root.Dispose();
            if (m_source != null)
                m_source.Dispose();
        }

        //Simple call to put entire sequence in without adding suffixes
        public TrieNode PutSequence(UIntArray aSequence)
        {
            return PutSequence(aSequence, null);
        }

        //Main call to put entire sequence in trie without adding suffixes
        public TrieNode PutSequence(UIntArray aSequence, AnalyzerObject pData)
        {
            return PutSequenceAndOrSuffixes(aSequence, pData, false);
        }

        //Simple call to put entire sequence in without adding suffixes
        public TrieNode PutSequence(string pSequence)
        {
            return PutSequence(pSequence, null);
        }

        //Main call to put entire sequence in trie without adding suffixes
        public TrieNode PutSequence(string pSequence, AnalyzerObject pData)
        {
            return PutSequenceAndOrSuffixes(pSequence, pData, false);
        }

        //Put all the suffixes of a sequence in the Trie
        public TrieNode PutSuffixes(UIntArray aSequence)
        {
            return PutSuffixes(aSequence, null);
        }

        //Put all the suffixes of a sequence in the Trie
        public TrieNode PutSuffixes(UIntArray aSequence, AnalyzerObject pData)
        {
            return PutSequenceAndOrSuffixes(aSequence, pData, true);
        }

        //Put all the suffixes of a sequence in the Trie
        public TrieNode PutSuffixes(string pSequence)
        {
            return PutSuffixes(pSequence, null);
        }

        //Put all the suffixes of a sequence in the Trie
        public TrieNode PutSuffixes(string pSequence, AnalyzerObject pData)
        {
            return PutSequenceAndOrSuffixes(pSequence, pData, true);
        }

        public TrieNode GetSequence(UIntArray Sequence)
        {
            int nNodeSeqIndex, nNewSeqIndex; //no relevance here
            TrieNode pNode, pRet;

            if (TrieNodeStatus.RC_MATCH ==
                GetBestNode(Sequence, 0, out nNodeSeqIndex, out nNewSeqIndex, out pRet))
            {
                pNode = pRet;
            }
            else
            {
                pNode = null;
            }
            return (pNode);
        }

        public TrieNode GetSequence(string pSequence)
        {
            m_IntArray.AddString(pSequence);
            TrieNode pNode = GetSequence(m_IntArray);
            m_IntArray.RemoveAll();
            return pNode;
        }

        //Follow Trie to find best node to make a match from
        //This method goes through the Trie as far as it can, to find
        //out where the match with the new sequence stops
        public TrieNodeStatus GetBestNode(
            UIntArray NewSequence, int nNewStartIndex,
            out int nNodeSeqIndex, out int nNewSeqIndex,
            out TrieNode pNode)
        {
            nNodeSeqIndex = -1;
            nNewSeqIndex = -1;

            pNode = m_root;
            TrieNodeStatus nStatus = TrieNodeStatus.RC_NODE_ENDED;

            TrieNode pChild = null;
            // Descends while each node is fully consumed; stops on a match, a mismatch, the new
            // sequence ending inside a node, or no child for the next code.
            while (nStatus == TrieNodeStatus.RC_NODE_ENDED)
            {
                // Children are keyed by the first code of their span, so only one child can
                // continue the match at each step.
                pChild = pNode.FindSequenceStart((int) NewSequence[nNewStartIndex]);
                if (pChild == null) break;
                pNode = pChild;
                nStatus = pNode.CompareSequenceToNode(m_Sequence, NewSequence, nNewStartIndex,
                    out nNodeSeqIndex, out nNewSeqIndex);
                // The next child is looked up from the code just after the last matched one.
                nNewStartIndex = nNewSeqIndex + 1;
            }
            return nStatus;
        }

        // This method does the putting of a sequence in the Trie
        // aNewSequence - Sequence in RCData that we want to put in Trie. It may pass in suffixes
        // nNewStartIndex - Index in RCData to where Sequence that we want to put in Trie starts
        // nFullStart - Index of beginning of the full sequence in Trie; set by the put at index 0 and
        // passed in by the suffix puts that follow it
        // pData - data stored on the resulting node
        public TrieNode Put(UIntArray aNewSequence, int nNewStartIndex, ref int nFullStart,
            AnalyzerObject pData)
        {
            int nNodeSeqIndex = -1, nNewSeqIndex = -1;
            TrieNode pNode;
            TrieNodeStatus nStatus = GetBestNode(
                aNewSequence, nNewStartIndex, out nNodeSeqIndex, out nNewSeqIndex, out pNode);

            //If the new sequence ended, or the node ended differently from the 
            //new sequence, split the node where the match stopped
            if (nStatus == TrieNodeStatus.RC_NEW_ENDED || nStatus == TrieNodeStatus.RC_DIFFERENT)
            {
                // Splitting after the last matched index leaves the matched prefix on this node
                // and moves the rest, with its data and children, into a new child.
                pNode.SplitNode(nNodeSeqIndex + 1);
            }
            TrieNode pOldNode = pNode;

            if (nStatus == TrieNodeStatus.RC_NODE_ENDED || nStatus == TrieNodeStatus.RC_DIFFERENT)
            {
                //if we're at the start of the RCData/unique sequence
                if (nNewStartIndex == 0)
                {
                    //if we can't store the new seqeunce in the trie because the 
                    //trie is FULL
                    int nFullLength = m_Sequence.GetSize();
                    // The shared sequence buffer is capped at 32000 codes; a sequence that would
                    // pass it is not stored and null is returned.
                    if (nFullLength + aNewSequence.GetSize() > 32000)
                        return null;
                    //get new seqeunce start position in Trie
                    nFullStart = m_Sequence.GetUpperBound() + 1;
                    //update Trie with new sequence
                    m_Sequence.InsertAt(nFullStart, aNewSequence);
                }
                int nNewEnd = m_Sequence.GetUpperBound();
                int nChildStart = -1;
                // -1 means no node matched anything, so the child covers the new sequence from its
                // own start index.
                if (nNodeSeqIndex == -1)
                {
                    nChildStart = nFullStart + nNewStartIndex;
                }
                else
                {
                    nChildStart = nFullStart + nNewSeqIndex + 1;
                }
                // The new child spans from the first unmatched code to the end of the buffer,
                // which is the end of the sequence just appended.
                pNode = pOldNode.CreateChildAndPutSequence(nChildStart, nNewEnd, nFullStart + nNewStartIndex);
            }
            else
            {
                //if we're at the start of the exisitng sequence
                if (nNewStartIndex == 0)
                {
                    // An exact match reuses the stored copy, so nothing is appended and FullStart
                    // comes from the existing node.
                    nFullStart = pNode.FullStart;
                }
            }

            // Counts are raised on the match point and all its ancestors, including the root, not
            // on a newly created child, which starts at 1.
            TrieNode pUpNode = pOldNode;
            TrieNode pParent;
            while (pUpNode != null)
            {
                pUpNode.IncrementCount();
                pParent = pUpNode.Parent;
                pUpNode = pParent;
            }

            // Data is always overwritten, so putting an existing sequence with null clears its
            // data.
            pNode.Data = pData;

            return pNode;
        }

        /// <summary>
        /// This method is used to calculate the full possible match length, given the new sequence i.e. give us the maximum validity of our Trie
        /// </summary>
        /// <param name="aNewSequence">is the new sequence i.e. the new substring/portion you want to check in the Trie for a valid section (and eventually: jargonness)</param>
        /// <param name="nStartIndex">nStartIndex is the index in aNewSequence to where you want to start your check from.</param>
        public TrieNode GetBestFullNode(UIntArray aNewSequence, int nStartIndex)
        {
            int nNodeSeqIndex, nNewSeqIndex; //no relevance here
            TrieNode pNode;

            //	Follow Trie to find best node to make a match from. 	
            TrieNodeStatus nStatus = GetBestNode(aNewSequence, nStartIndex,
                out nNodeSeqIndex, out nNewSeqIndex, out pNode);

            //	This is to ensure we are going as far back as possible in our Trie to get the best match i.e. if we are at the new
            //	sequence/RCData which was different or ended, we need to go up at least one node to make sure we don't miss out any possibilities
            if (nStatus == TrieNodeStatus.RC_DIFFERENT || nStatus == TrieNodeStatus.RC_NEW_ENDED)
                pNode = pNode.Parent;

            TrieNode pFullNode = null;

            // Walks upward so the deepest node holding a code or data wins, giving the longest
            // stored match.
            while (pNode != null)
            {
                if (StoresInts)
                {
                    if (pNode.IsCodeValid())
                    {
                        pFullNode = pNode;
                        break;
                    }
                }
                else if (pNode.Data != null)
                {
                    pFullNode = pNode;
                    break;
                }

                pNode = pNode.Parent;
            }
            return pFullNode;
        }

        /// <summary>
        /// This method is used to find the data of the longest full sequence in the Trie, using BestFullNode
        /// </summary>
        /// <param name="aSequence">sequence you want to check in the Trie for a jargon code</param>
        /// <param name="nStartIndex">nStartIndex is the index in aSequence to where you want to start your check from.</param>
        /// <param name="nLen">length of the substring that exists in the Trie and has jargonness</param>
        /// <param name="pData">say it belongs to class CJargon. it may be NULL if the substring is not part of Jargon</param>
        public bool GetBestCode(UIntArray aSequence, int nStartIndex, out int nLen /*sets*/, out AnalyzerObject pData)
        {
            TrieNode pFullNode;
            pData = null;
            pFullNode = GetBestFullNode(aSequence, nStartIndex);
            if (pFullNode == null)
            {
                nLen = 0;
                return false;
            }

            // The length counts codes from the start of the full stored sequence to this node's
            // end.
            nLen = pFullNode.GetFullLength();

            pData = pFullNode.Data;
            return true;
        }

        /// <summary>
        /// This method is used to Load and encode the Jargon document. The structure of the document is by jargon type:
        /// a line starting with "*" begins the next type, a line starting with "### " gives the category of the
        /// following jargons, a line starting with "::: " gives the definition of the preceding jargon and
        /// lines starting with "!" are comments.
        /// </summary>
        /// <param name="filename">path of the encrypted Jargon document/file</param>
        /// <param name="encoder">WordEncoder used to encode the words of the jargons</param>
        /// <param name="cardinals">cardinal jargons as "definition::jargon"</param>
        /// <param name="ordinals">ordinal jargons as "definition::jargon"</param>
        /// <param name="romans">lower roman jargons as "definition::jargon"</param>
        public void LoadJargon(string filename, out WordEncoder encoder,
            out List<string> cardinals, out List<string> ordinals, out List<string> romans)
        {
            int jargonType = -1;
            char[] seperators = " \t\n\r".ToCharArray();
            encoder = new WordEncoder();
            encoder.Preload();
            cardinals = new List<string>();
            ordinals = new List<string>();
            romans = new List<string>();

            List<string> content;
            string errMsg;
            if (!FileHelper.ReadEncryptedFileLines(filename, out content, out errMsg))
            {
                errMsg = "Cannot read from " + filename + ":" + errMsg;
                Logger.Logger.Error(errMsg);
                throw new UnauthorizedAccessException(errMsg);
            }

            string line = string.Empty;
            string category = null;
            int lastCategoryIndex = -1;
            // The loop index is moved inside the body to skip comments and consume category and
            // definition lines.
            for (int i = 0; i <= content.Count - 1; ++i)
            {
                SkipComments(content, ref i);
                if (i >= content.Count)
                {
                    break;
                }

                line = content[i].Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line.StartsWith("*", StringComparison.Ordinal))
                {
                    // Types are counted from the "*" markers, starting at 0 after the first one;
                    // lines before any marker get type -1.
                    jargonType++;
                    continue;
                }

                //read the category if provided
                if (i < content.Count - 1)
                {
                    // Called again here because the first call may have been passed over by an
                    // earlier decrement of i.
                    SkipComments(content, ref i);
                    string tmp = content[i];
                    const string categoryTag = "### ";
                    if (tmp.StartsWith(categoryTag, StringComparison.Ordinal))
                    {
                        category = tmp.Substring(categoryTag.Length);
                        i++;
                        // Remembers which type set the category, so it carries over to later terms
                        // of the same type and is reset to empty when the type changes.
                        lastCategoryIndex = jargonType;
                        SkipComments(content, ref i);
                        // After a category line the term is read from the next non-comment line.
                        line = content[i].Trim();
                    }
                    else if (lastCategoryIndex != jargonType)
                    {
                        category = "";
                    }
                }

                string tmp2 = line;
                string[] array = tmp2.Split(seperators);
                UIntArray jList = new UIntArray();
                foreach (string s in array)
                    if (!string.IsNullOrEmpty(s))
                    {
                        int tworddd = encoder.Encode(s);
                        jList.Add((uint)tworddd);
                    }
                Trie trie = this;
                // A term already in the trie shares its node, so one JargonType can hold entries
                // from several types.
                TrieNode node = trie.GetSequence(jList);
                if (node == null)
                    node = trie.PutSequence(jList);
                string definition = null;
                //read the definition, if provided
                if (i < content.Count - 1)
                {
                    i++;
                    SkipComments(content, ref i);
                    const string definitionTag = "::: ";
                    // If no definition line follows, the index steps back so the line is read as
                    // the next term.
                    if (i >= content.Count || !content[i].StartsWith(definitionTag, StringComparison.Ordinal))
                        i--;
                    else
                        definition = content[i].Substring(definitionTag.Length);
                }
                //enconde the jargon setting the appropriate "toggles"
                // A term the full trie could not store (PutSequence gave null) gets no jargon data;
                // its number map entry below is still kept.
                if (node != null)
                {
                    JargonType jargon;
                    jargon = (JargonType) node.Data;
                    if (jargon == null)
                    {
                        jargon = new JargonType();
                        node.Data = jargon;
                    }
                    jargon.Add((JargonTypes) jargonType, definition, category);
                }
                switch ((JargonTypes) jargonType)
                {
                    case JargonTypes.cardinal_jargon:
                    case JargonTypes.ordinal_jargon:
                    case JargonTypes.roman_lower_jargon:
                        // Number words are kept as "firstword::term", using only the first
                        // space-separated word of the definition.
                        if (!string.IsNullOrEmpty(definition))
                        {
                            List<string> content2 = new List<string>(definition.Split(new char[] {' '}));
                            if (content2.Count > 0)
                            {
                                string zzz = content2[0] + "::" + tmp2;
                                switch ((JargonTypes) jargonType)
                                {
                                    case JargonTypes.cardinal_jargon:
                                        cardinals.Add(zzz);
                                        break;
                                    case JargonTypes.ordinal_jargon:
                                        ordinals.Add(zzz);
                                        break;
                                    case JargonTypes.roman_lower_jargon:
                                        romans.Add(zzz);
                                        break;
                                }
                            }
                        }

                        break;
                }
            }
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Trace print the trie - meant for debugging
        /// </summary>
        public void TracePrint(StreamWriter writer)
        {
            m_root.TracePrint(writer, m_Sequence, 0, null);
        }

        /// <summary>
        /// Trace print the trie - meant for debugging
        /// </summary>
        public void TracePrint(StreamWriter writer, WordEncoder encoder)
        {
            m_root.TracePrint(writer, m_Sequence, 0, encoder);
        }

        // This method creates the root node and the helper array
        private void Init()
        {
            m_root = new TrieNode(this);
            m_IntArray = new UIntArray();
        }

        //This method does the put from the unique sequence's beginning and then adds all suffixes
        private TrieNode PutSequenceAndOrSuffixes(UIntArray aSequence, AnalyzerObject pData, bool bSuffixes)
        {
            //0 at beginning of suffixes causes us to return the right
            //end result - return the entire sequence
            int nFullStart = 0;
            TrieNode pNode = Put(aSequence, 0, ref nFullStart, pData);
            // The suffixes point into the stored sequence, so none is put when the full trie
            // could not store it.
            if (bSuffixes && pNode != null)
            {
                //the top of the jargon sequence to test for suffixes
                int nMaxSeqIndex = aSequence.GetUpperBound();
                //start at 1 to skip the entire sequence, which is already put
                for (int i = 1; i <= nMaxSeqIndex; ++i)
                {
                    Put(aSequence, i, ref nFullStart, pData);
                }
            }
            return pNode;
        }

        private TrieNode PutSequenceAndOrSuffixes(string pSequence, AnalyzerObject pData, bool bSuffixes)
        {
            // The shared helper array is emptied after use, so these calls cannot be nested or run
            // concurrently on one trie.
            m_IntArray.AddString(pSequence);
            TrieNode pNode = PutSequenceAndOrSuffixes(m_IntArray, pData, bSuffixes);
            m_IntArray.RemoveAll();
            return pNode;
        }

        /// <summary>
        /// Advances past empty lines and lines beginning with "!", stopping at the first other line
        /// or at the end of the list.
        /// </summary>
        private void SkipComments(List<string> aArray, ref int aIndex)
        {
            while (aIndex < aArray.Count)
            {
                if (aArray[aIndex].Length > 0 && !aArray[aIndex].StartsWith("!", StringComparison.Ordinal))
                {
                    break;
                }
                aIndex++;
            }
        }
    }

    public class TrieNode : AnalyzerObject
    {
        public Trie Trie
        {
            get { return m_trie; }
        }

        public TrieNode Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public TrieNodeChildren ChildArray
        {
            get { return m_childArray; }
            set { m_childArray = value; }
        }

        public int Count
        {
            get { return m_nCount; }
            set { m_nCount = value; }
        }

        //the jargon code of the full sequence
        public int Code
        {
            get { return m_nCode; }
            set { m_nCode = value; }
        }

        //the index in Trie of the beginning of the full sequence
        public int FullStart
        {
            get { return m_nFullStartIndex; }
            set { m_nFullStartIndex = value; }
        }

        //the index in Trie of the beginning of the partial sequence
        public int Start
        {
            get { return m_nStartIndex; }
            set { m_nStartIndex = value; }
        }

        //the index in Trie of the end of the partial sequence
        public int End
        {
            get { return m_nEndIndex; }
            set { m_nEndIndex = value; }
        }

        public int InvalidCode
        {
            get { return -1; }
        }

        public AnalyzerObject Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        private Trie m_trie;

        //The parent node to this node, if the node is a root then this is null
        private TrieNode m_parent;

        // The list of children to this node, if this node has no children the m_childArray is
        // null
        private TrieNodeChildren m_childArray;

        /// lets us use the tree as a sequence counter
        private int m_nCount;

        /// data stored on the node
        private AnalyzerObject m_data;

        private int m_nCode;

        /// the start index of the sequence in Trie
        private int m_nStartIndex;

        ///the end index of the sequence in Trie
        private int m_nEndIndex;

        /// the start index of the full sequence in Trie
        private int m_nFullStartIndex;

        public TrieNode()
        {
            m_parent = null;
            m_trie = null;
            Initialize();
        }

        public TrieNode(TrieNode pParent)
        {
            m_parent = pParent;
            if (pParent != null)
                m_trie = pParent.Trie;
            else
                m_trie = null;
            Initialize();
        }

        public TrieNode(Trie pTrie)
        {
            m_trie = pTrie;
            m_parent = null;
            Initialize();
        }

        //Restores the clear state
        public void Clear()
        {
            m_childArray = null;
            m_data = null;

            InvalidateMembers();
        }

        public int GetLength()
        {
            // -1 marks an unset index, as on the root or a cleared node.
            if ((m_nEndIndex == -1) || (m_nStartIndex == -1))
                return 0;

            return m_nEndIndex - m_nStartIndex + 1;
        }

        public int GetFullLength()
        {
            return m_nEndIndex - m_nFullStartIndex + 1;
        }

        public void IncrementCount()
        {
            m_nCount++;
        }

        //Helpers
        public int GetFirstIndex()
        {
            return (int) m_trie.Sequence[m_nStartIndex];
        }

        public bool IsCodeValid()
        {
            // In a trie that stores data rather than codes, no node counts as having a valid code.
            if (m_trie != null && !m_trie.StoresInts) return false;
            return (-1 != m_nCode);
        }

        /// <summary>
        /// This method compares the node of the trie to the sequence
        /// </summary>
        /// <param name="FullSequence">sequence stored in the Trie</param>
        /// <param name="NewSequence">new sequence to check for match in node</param>
        /// <param name="nNewStartIndex">starting index in NewSequence</param>
        /// <param name="nNodeSeqIndex"> gets set to the end of the match in this node of the Trie</param>
        /// <param name="nNewSeqIndex"> gets set to the end of the match in the new sequence</param>
        /// <returns></returns>
        public TrieNodeStatus CompareSequenceToNode(UIntArray FullSequence, UIntArray NewSequence,
            int nNewStartIndex, out int nNodeSeqIndex,
            out int nNewSeqIndex)
        {
            bool bIsOkToContinue;
            bool bNodeEnded = false;
            bool bNewEnded = false;
            nNodeSeqIndex = m_nStartIndex - 1;
            nNewSeqIndex = nNewStartIndex - 1;
            int nNewEnd = NewSequence.GetUpperBound();
            bIsOkToContinue = true;
            // Continue until we don't match
            while (bIsOkToContinue && (!bNodeEnded && !bNewEnded))
            {
                nNodeSeqIndex++;
                nNewSeqIndex++;

                // Reads one position past the node start before checking the end, so every node is
                // assumed to span at least one code.
                bIsOkToContinue = (FullSequence[nNodeSeqIndex] == NewSequence[nNewSeqIndex]);

                bNodeEnded = (nNodeSeqIndex >= m_nEndIndex);
                bNewEnded = (nNewSeqIndex >= nNewEnd);
            }

            if (bIsOkToContinue)
            {
                //Didn't end on a comparison, so compare the end conditions
                if (bNodeEnded)
                {
                    if (bNewEnded)
                    {
                        return TrieNodeStatus.RC_MATCH;
                    }
                    else
                    {
                        return TrieNodeStatus.RC_NODE_ENDED;
                    }
                }
                if (bNewEnded)
                {
                    return TrieNodeStatus.RC_NEW_ENDED;
                }
            }
            //No match - so indexes aren't relevant
            nNodeSeqIndex--;
            nNewSeqIndex--;
            return TrieNodeStatus.RC_DIFFERENT;
        }

        public override void exDump(System.IO.StreamWriter aWriter)
        {
        }

        public void print()
        {
        }

        public void TracePrint(StreamWriter aWriter, UIntArray Sequence, int nStartChar, WordEncoder aEncoder)
        {
            string sNodeData;
            string sAddPart;
            string sStartChars = new string(' ', nStartChar);
            sNodeData = "";
            if (IsRoot())
            {
                sNodeData = "[Root]";
            }
            else
            {
                for (int i = m_nStartIndex; i <= m_nEndIndex; ++i)
                {
                    if (aEncoder != null)
                        sNodeData += aEncoder.Decode((int) Sequence[i]) + " ";
                    else
                    {
                        sNodeData = sNodeData + (char) Sequence[i];
                    }
                }
            }
            sAddPart = "  (" + m_nCount + "):";
            aWriter.WriteLine(sStartChars + sNodeData + sAddPart);
            if (m_childArray != null)
            {
                m_childArray.DoOnChildren(ETrieNodeFunction.TNF_TRACE_PRINT,
                    aWriter, Sequence, nStartChar + 3, aEncoder);
            }
        }

        /// <summary>
        /// This method is used in Put to split a node
        /// </summary>
        /// <param name="nChildStart">start index of the split node</param>
        /// <returns></returns>
        internal TrieNode SplitNode(int nChildStart)
        {
            // The child takes over this node's children and data; the node keeps only the prefix
            // and gets no data or code.
            TrieNode pChild = new TrieNode(this);
            pChild.ChildArray = m_childArray;
            if (m_childArray != null)
                m_childArray.DoOnChildren(ETrieNodeFunction.TNF_SET_PARENT, pChild);
            m_childArray = null;
            // Transfer end, data, all that stuff to the child
            pChild.Start = nChildStart;
            pChild.End = m_nEndIndex;
            m_nEndIndex = nChildStart - 1;
            pChild.FullStart = m_nFullStartIndex;
            pChild.Count = m_nCount;

            pChild.Data = m_data;
            pChild.Code = m_nCode;
            // Set up the new child
            AddChild(pChild);
            m_data = null;
            InvalidateCode();
            return pChild;
        }

        internal void AddChild(TrieNode pNode)
        {
            int code = pNode.GetFirstIndex();
            if (m_childArray == null)
                m_childArray = new TrieNodeChildren();
            m_childArray.AddObject(code, pNode);
        }

        internal TrieNode FindSequenceStart(int nSequenceStart)
        {
            TrieNode pNode = null;
            if (m_childArray != null)
            {
                pNode = m_childArray.GetObject(nSequenceStart);
            }
            return pNode;
        }

        internal void SetTrieAndParent(Trie aTrie, TrieNode aParent)
        {
            m_trie = aTrie;
            m_parent = aParent;
            if (m_childArray != null)
            {
                m_childArray.DoOnChildren(ETrieNodeFunction.TNF_SET_TRIE_AND_PARENT, aTrie, this);
            }
        }

        internal TrieNode CreateChildAndPutSequence(int nStart, int nEnd, int nFullStart)
        {
            TrieNode pChild = new TrieNode(this);
            pChild.PutStraight(nStart, nEnd, nFullStart);
            AddChild(pChild);
            return pChild;
        }

        private void InvalidateMembers()
        {
            m_nCount = 0;
            m_nStartIndex = -1;
            m_nEndIndex = -1;
            m_nFullStartIndex = -1;
            m_data = null;
            m_childArray = null;
            InvalidateCode();
        }

        private bool IsClear()
        {
            return m_nCount == 0 && m_nStartIndex == -1 && m_nEndIndex == -1 && m_nFullStartIndex == -1 &&
                   m_data == null && !IsCodeValid() && m_childArray == null;
        }

        private void InvalidateCode()
        {
            m_nCode = -1;
        }

        private void Initialize()
        {
            m_childArray = null;
            InvalidateMembers();
        }

        private bool IsRoot()
        {
            return m_parent == null;
        }

        /// <summary>
        /// Puts elements in place
        /// </summary>
        /// <param name="nStart">start location in Trie</param>
        /// <param name="nEnd">end location in Trie</param>
        /// <param name="nFullStart">relative beginning of whole Seuqence (this)</param>
        private void PutStraight(int nStart, int nEnd, int nFullStart)
        {
            m_nStartIndex = nStart;
            m_nEndIndex = nEnd;
            m_nFullStartIndex = nFullStart;
            m_nCount = 1;
        }
    }

    /// <summary>
    /// TrieNodeChild
    /// </summary>
    public class TrieNodeChild : AnalyzerObject
    {
        private int m_nValue;

        public int Value
        {
            get { return m_nValue; }
            set { m_nValue = value; }
        }

        private TrieNodeChild m_Next;

        private TrieNode m_Object;

        public TrieNode Object
        {
            get { return m_Object; }
            set { m_Object = value; }
        }

        public TrieNodeChild Next
        {
            get { return m_Next; }
            set { m_Next = value; }
        }

        public TrieNodeChild(int nCode, TrieNode aObject)
        {
            m_Object = aObject;
            m_nValue = nCode;
            m_Next = null;
        }

        public TrieNodeChild(int nCode)
            : this(nCode, null)
        {
        }

        public void SetObject(TrieNode aObject)
        {
            m_Object = aObject;
        }

        /// <summary>
        /// This method gets the object based on the code lying in the TrieNodeChild
        /// </summary>
        /// <param name="nCode">code in the TrieNodeChild</param>
        /// <returns></returns>
        public TrieNode GetObject(int nCode)
        {
            TrieNodeChild pCur = this;
            // Walks the chain of one bucket, as codes with the same remainder share it.
            while (pCur.Value != nCode)
            {
                TrieNodeChild pNext = pCur.Next;
                if (pNext == null)
                    break;
                else pCur = pNext;
            }
            if (pCur.Value != nCode)
                return null;
            TrieNode pRetNode = pCur.Object;
            return pRetNode;
        }

        public TrieNodeChild addTrieNodeChild(int nCode)
        {
            return addTrieNodeChild(nCode, null);
        }

        public TrieNodeChild addTrieNodeChild(int nCode, TrieNode aObject)
        {
            TrieNodeChild pLastChild = addTrieNodeChild();
            pLastChild.Value = nCode;
            pLastChild.Object = aObject;
            return pLastChild;
        }

        /// <summary>
        /// This constructor makes an empty TrieNodeChild/linked list
        /// </summary>
        protected TrieNodeChild()
        {
            m_Object = null;
            m_nValue = 0;
            m_Next = null;
        }

        /// <summary>
        /// This method goes to the end of the list to get the last child
        /// </summary>
        /// <returns></returns>
        private TrieNodeChild getLastTrieNodeChild()
        {
            TrieNodeChild pCur = this;
            TrieNodeChild pNext = null;
            while ((pNext = pCur.Next) != null)
            {
                pCur = pNext;
            }
            return pCur;
        }

        /// <summary>
        /// This method adds a new child to the list
        /// </summary>
        /// <returns></returns>
        private TrieNodeChild addTrieNodeChild()
        {
            TrieNodeChild pLastChild = getLastTrieNodeChild();
            TrieNodeChild pNewChild = new TrieNodeChild();
            pLastChild.Next = pNewChild;
            return pNewChild;
        }
    }

    /// <summary>
    /// TrieNodeChildren
    /// </summary>
    public class TrieNodeChildren : AnalyzerObject
    {
        private const int CHILD_ARRAY_SIZE = 26;

        public TrieNodeChildren()
        {
        }

        public override void Dispose()
        {
        }

        // This is the array to maintain for each code bucket the list of children
        protected TrieNodeChild[] m_Array = new TrieNodeChild[CHILD_ARRAY_SIZE];

        /// <summary>
        /// This method returns the index of the Tree Node Child class corresponding to the code
        /// </summary>
        /// <param name="nCode">the code</param>
        public int GetTrieNodeChildNumber(int nCode)
        {
            // Buckets by the code modulo 26; a negative code gives a negative index and fails on
            // the array.
            return (nCode % CHILD_ARRAY_SIZE);
        }

        public TrieNode GetObject(int nCode)
        {
            TrieNodeChild pChild = GetTrieNodeChild(nCode);
            TrieNode ret = null;
            if (pChild != null)
            {
                ret = pChild.GetObject(nCode);
            }
            return ret;
        }

        public TrieNodeChild AddObject(int nCode, TrieNode aObject)
        {
            int nArrayNumber = GetTrieNodeChildNumber(nCode);
            TrieNodeChild pRetChild = m_Array[nArrayNumber];
            if (pRetChild == null)
            {
                pRetChild = new TrieNodeChild(nCode, aObject);
                m_Array[nArrayNumber] = pRetChild;
            }
            else
            {
                // Adding a code already in the bucket appends a second entry, and lookups find
                // only the first.
                pRetChild = pRetChild.addTrieNodeChild(nCode, aObject);
            }
            return pRetChild;
        }

        public TrieNodeChild GetAt(int nIndex)
        {
            return m_Array[nIndex];
        }

        public void SetAt(int nIndex, TrieNodeChild aChild)
        {
            m_Array[nIndex] = aChild;
        }

        //Flow through all the trie node children as appropriate
        public void DoOnChildren(ETrieNodeFunction nFunction, params object[] ParamArray)
        {
            DoOnChildrenRecurs(nFunction, ParamArray);
        }

        /// <summary>
        /// This function is not meant to be "callable" by clients
        /// </summary>
        /// <param name="pNode"></param>
        /// <param name="nFunction"></param>
        protected void DoFunction(TrieNode pNode, ETrieNodeFunction nFunction, params object[] ParamArray)
        {
            switch (nFunction)
            {
                case ETrieNodeFunction.TNF_SET_PARENT:
                {
                    TrieNode pParam = (TrieNode) ParamArray[0];
                    pNode.Parent = pParam;
                    break;
                }
                case ETrieNodeFunction.TNF_SET_TRIE_AND_PARENT:
                {
                    Trie pTrie = (Trie) ParamArray[0];
                    TrieNode pParent = (TrieNode) ParamArray[1];
                    pNode.SetTrieAndParent(pTrie, pParent);
                    break;
                }
                case ETrieNodeFunction.TNF_TRACE_PRINT:
                {
                    StreamWriter aWriter = (StreamWriter) ParamArray[0];
                    UIntArray Sequence = (UIntArray) ParamArray[1];
                    int nStartChar = (int) ParamArray[2];
                    WordEncoder aEncoder = (WordEncoder) ParamArray[3];
                    pNode.TracePrint(aWriter, Sequence, nStartChar, aEncoder);
                    break;
                }
            }
        }

        private TrieNodeChild GetTrieNodeChild(int nCode)
        {
            int nArrayNumber = GetTrieNodeChildNumber(nCode);
            return (m_Array[nArrayNumber]);
        }

        private void DoOnChildrenRecurs(ETrieNodeFunction nFunction, params object[] ParamArray)
        {
            TrieNodeChild pNext = null;
            for (int i = 0; i < CHILD_ARRAY_SIZE; i++)
            {
                pNext = m_Array[i];
                while (pNext != null)
                {
                    DoFunction(pNext.Object, nFunction, ParamArray);
                    pNext = pNext.Next;
                }
            }
        }
    }
}
