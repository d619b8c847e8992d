using VALTEBEX.VELROVEX.Analyzer.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
  /// <summary>
  /// Maps words to integer codes kept in a WordTreeNode tree. m_lookupArray is indexed by code, so
  /// a code leads straight back to its node without walking the tree. Code 0 is never handed out:
  /// GetCode returns it for unknown words, and slot 0 of the lookup list holds null.
  /// </summary>
  public class Encoder : ICloneable
  {
      #region Fields

      // true if tree is setup for fast decoding
    private bool   m_fastDecode;

      // tree root
    private WordTreeNode   m_treeRoot;

      // array for quick lookups
    private List<WordTreeNode> m_lookupArray = new List<WordTreeNode>();

      // next number to use
    private int    m_nextWordCode;
    #endregion Fields

      #region Properties

    public int LookupCount { get { return m_lookupArray.Count; } }

    /// <summary>
    /// Gets NextWordCode
    /// </summary>
    public int NextWordCode
    {
      get { return m_nextWordCode; }
    }

    /// <summary>
    /// Gets FastDecode
    /// </summary>
    public bool FastDecode
    {
      get { return m_fastDecode; }
    }

    /// <summary>
    /// Gets Root
    /// </summary>
    public WordTreeNode Root
    {
      get { return m_treeRoot; }
    }

    #endregion Properties

    /// <summary>
    /// word encoder
    /// </summary>
    public Encoder()
    {
      this.m_fastDecode  = true;
      this.m_treeRoot    = null;
      m_lookupArray = new List<WordTreeNode>();
      // Codes start at 1 so that 0 stays free as the "not found" result.
      this.m_nextWordCode= 1;
    }

    /// <summary>
    /// dispose
    /// </summary>
    public void Dispose()
    {
      this.Clear();
      // Clear resets the tree, the counter and m_lookupArray; Dispose also empties the list
      // separately.
      if (m_lookupArray != null)
      {
          m_lookupArray.Clear();
      }
    }

    /// <summary>
    /// clear the tree of words
    /// </summary>
    public void Clear()
    {
        if (m_treeRoot != null)
        {
            m_treeRoot.Dispose();
        }
        m_treeRoot      = null;
        m_lookupArray.Clear();
        m_nextWordCode  = 1;
    }

    /// <summary>
    /// get the number of words
    /// </summary>
    /// <returns></returns>
    public int GetWordCount()
    {
        if (LookupCount <= 0)
        {
            return 0;
        }
      return LookupCount - 1; // 1st element is always empty
    }

    /// <summary>
    /// get the maximum depth of the encoded words
    /// </summary>
    /// <returns></returns>
    public uint GetMaxDepth()
    {
      uint nDepth = 0;
      // Starts at 1 to skip the null placeholder in slot 0.
      for (int ix = 1; ix < this.LookupCount; ix++)
      {
        uint nLevel = m_lookupArray[ix].GetLevel();
        if (nLevel > nDepth)
          nDepth = nLevel;
      }
      return nDepth;
    }

    /// <summary>
    /// Encode a word to an encoding
    /// if it doesn't exist, create it in the tree
    /// </summary>
    /// <param name="aWord"></param>
    /// <returns></returns>
    public int Encode(string aWord)
    {
        // just get the code!
        if (this.LookupCount + 1 <= 0)
        {
            return this.GetCode(aWord);
        }

        // by default, create the root node (empty Text as root node)
        if (this.m_treeRoot == null)
        {
            this.m_treeRoot = new WordTreeNode();
        }

        bool  bNotFound;
        WordTreeNode pNode  = m_treeRoot.AddWord(aWord, m_fastDecode, m_nextWordCode, out bNotFound);

        if (bNotFound)
        {
            // The null placeholder is added only before the first word. m_nextWordCode is handed
            // to AddWord and advanced only for a new word, so each new node's index in the list
            // tracks the counter. The first word lands at index 1 while the counter is 1, and the
            // counter then becomes 2.
            if (this.LookupCount == 0)
            {
                m_lookupArray.Add(null);   // code 0 is NOT valid
            }

            m_lookupArray.Add(pNode);
            m_nextWordCode ++;
        }

        return pNode.Code;
    }

    /// <summary>
    /// get a code for a specific word
    /// </summary>
    /// <param name="aWord"></param>
    /// <returns></returns>
    public int GetCode(string aWord)
    {
        // Lookup only: an empty tree or an unknown word yields 0, and nothing is added.
        if (m_treeRoot == null)
            return 0;
        WordTreeNode pNode = m_treeRoot.FindWord(aWord);
        if (pNode != null)
          return pNode.Code;
      return 0;
    }

    /// <summary>
    /// decode a specific word code. It assumes that
    /// code is valid.
    // *IMPORTANT* the decoder should be setup to be fast
    // rather than store memory.
    /// </summary>
    /// <param name="aCode"></param>
    /// <returns></returns>
    public string Decode(int aCode)
    {
        // There is no range check here, nor in SetData or GetData. Code 0 reaches the null slot
        // and throws NullReferenceException, and a code past the end throws
        // ArgumentOutOfRangeException.
        return m_lookupArray[aCode].GetWholeText(this.FastDecode);
    }

    /// <summary>
    /// the data associated with a specific code
    /// </summary>
    /// <param name="aCode"></param>
    /// <param name="aData"></param>
    public void SetData(int aCode, int aData)
    {
        m_lookupArray[aCode].Data = aData;
    }

    /// <summary>
    /// get the data associated with the specific code
    /// </summary>
    /// <param name="aCode"></param>
    /// <returns></returns>
    public int GetData(int aCode)
    {
        return m_lookupArray[aCode].Data;
    }
      /// <summary>
      /// returns string representation of the encoder
      /// </summary>
      /// <returns></returns>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine("\r\ndepth: " + this.GetMaxDepth());
        builder.AppendLine("m_lookupCount: " + this.LookupCount);
        builder.AppendLine("m_nextWordCode: " + this.NextWordCode);

        builder.AppendLine("words: ");
        for (int ix = 1; ix < this.LookupCount; ix++)
        {
            WordTreeNode node = m_lookupArray[ix];
            builder.Append("  ");
            builder.Append(ix.ToString());
            builder.Append(": \"");
            builder.Append(node.GetWholeText(this.m_fastDecode));
            builder.Append("\"");
            builder.Append("\r\n");
        }

        builder.AppendLine("           tree: ");
        if (m_treeRoot == null)
          builder.AppendLine("(null)");
        else
        {
            builder.AppendLine("\n  ");
            builder.Append(m_treeRoot);

        }

        return builder.ToString();
    }


        /// <summary>
        /// Clone an encoder
        /// </summary>
        /// <returns></returns>
    public object Clone()
    {
        Encoder newObj = new Encoder();

        newObj.m_fastDecode = this.FastDecode;
        newObj.m_nextWordCode = this.NextWordCode;
        newObj.m_treeRoot = this.Root;

        // clone tree (source: node)
        // dest node
        WordTreeNode nodeCopy = new WordTreeNode(m_treeRoot);
        newObj.m_treeRoot = nodeCopy.Clone(nodeCopy);

        // Copying the list only gives the new lookup list its size. Each slot from 1 up is then
        // replaced by the node found by its text in the clone's own tree, so the clone's lookups
        // resolve against that tree.
        newObj.m_lookupArray = new List<WordTreeNode>(m_lookupArray);
        // clone array of nodes
        if (newObj.m_lookupArray.Count > 0)
            newObj.m_lookupArray[0] = null; // clear first node
        for (int i = 1; i < m_lookupArray.Count; i++)
        {
            string label = m_lookupArray[i].GetWholeText(this.FastDecode);
            WordTreeNode snode = newObj.Root.FindWord(label);
            newObj.m_lookupArray[i] = snode;
        }

        return (object)newObj;
    }
  }; // class Encoder
} // end namespace
