using System.Collections.Generic;
using System.Text;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
  /// <summary>
  /// One character of the Encoder's word tree. A node that ends a word carries its code (non-zero)
  /// and the data set for that word; a fast tree also keeps each word's whole text at its node.
  /// </summary>
  public class WordTreeNode
  {
    private char m_char;
    private WordTreeNode m_parent;
    private Dictionary<char, WordTreeNode> m_children;
    private string m_text;

    public int Code { get; set; }
    public int Data { get; set; }

    public WordTreeNode() { }

    /// <summary>Deep copy of aSrc and its subtree (a null aSrc gives an empty root).</summary>
    public WordTreeNode(WordTreeNode aSrc)
    {
      if (aSrc == null) return;
      m_char = aSrc.m_char;
      m_text = aSrc.m_text;
      Code = aSrc.Code;
      Data = aSrc.Data;
      if (aSrc.m_children != null)
      {
        m_children = new Dictionary<char, WordTreeNode>();
        foreach (var child in aSrc.m_children)
          m_children[child.Key] = new WordTreeNode(child.Value) { m_parent = this };
      }
    }

    public WordTreeNode Clone(WordTreeNode aSrc) { return new WordTreeNode(aSrc); }

    /// <summary>Finds or adds the word's node; a new word gets aNextCode and aNotFound true.</summary>
    public WordTreeNode AddWord(string aWord, bool aFast, int aNextCode, out bool aNotFound)
    {
      WordTreeNode node = this;
      foreach (char c in aWord)
      {
        if (node.m_children == null) node.m_children = new Dictionary<char, WordTreeNode>();
        WordTreeNode next;
        if (!node.m_children.TryGetValue(c, out next))
          node.m_children[c] = next = new WordTreeNode { m_char = c, m_parent = node };
        node = next;
      }
      aNotFound = node.Code == 0;
      if (aNotFound)
      {
        node.Code = aNextCode;
        if (aFast) node.m_text = aWord;
      }
      return node;
    }

    public WordTreeNode FindWord(string aWord)
    {
      WordTreeNode node = this;
      foreach (char c in aWord)
        if (node.m_children == null || !node.m_children.TryGetValue(c, out node))
          return null;
      return node.Code != 0 ? node : null;
    }

    public uint GetLevel()
    {
      uint level = 0;
      for (WordTreeNode p = m_parent; p != null; p = p.m_parent) level++;
      return level;
    }

    public string GetWholeText(bool aFast)
    {
      if (aFast && m_text != null) return m_text;
      var sb = new StringBuilder();
      for (WordTreeNode n = this; n.m_parent != null; n = n.m_parent) sb.Insert(0, n.m_char);
      return sb.ToString();
    }

    public void Dispose()
    {
      if (m_children == null) return;
      foreach (var child in m_children.Values) child.Dispose();
      m_children = null;
    }

    public override string ToString()
    {
      var sb = new StringBuilder();
      if (m_children != null)
        foreach (var child in m_children.Values)
          sb.Append(child.Code != 0 ? child.GetWholeText(false) + "=" + child.Code + "\r\n" : "").Append(child);
      return sb.ToString();
    }
  }
}
