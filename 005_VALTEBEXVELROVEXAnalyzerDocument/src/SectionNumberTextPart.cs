/*
 * Parses, compares and rebuilds multi-part section numbers such as "2.1", held as a doubly linked
 * chain in which each node keeps one number's text, its style and order from SectionNumber, and
 * the marks around it. SetText reads one part through SetTextPart and builds the next through the
 * text constructor, which calls SetText again, so a whole chain is linked in one recursive pass.
 * CanFollow, CanFollowAlphaDigit, MustBeChildOf and IsSamePrefix compare chains part by part under
 * bit flags that can ignore marks, case or style. GetWholeText turns a chain back into text, and
 * Merge, Append, RemoveSuffix and the order methods edit it in place.
 */
using System;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using C = VALTEBEX.VELROVEX.Analyzer.Configuration; 

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
  
  /// <summary>
  /// One node of a section number chain. Most members act on the chain from this node forward
  /// through Next, so a node reached part-way along behaves as the head of a shorter number.
  /// </summary>
  public class SectionNumberTextPart
  {
    /// <summary>
    /// Bit flags for the ignore-flag arguments. They are combined with | and tested with &amp;, so
    /// each must stay a distinct power of two.
    /// </summary>
    public const int SecNumNoPunct = 1;
    public const int SecNumNoCase = 2;
    /// <summary>
    /// Ignoring style also drops the order check in IsSamePart, which then compares the texts
    /// without regard to case instead.
    /// </summary>
    public const int SecNumNoStyle = 4;
    public const int SecNumNoPrefix = 8;
    // Second-level items of a list are compared without punctuation and style.
    public const int SecondItemStyles = SecNumNoPunct | SecNumNoStyle;

    /// <summary>
    /// Text of this part only, without its marks. It is empty after Invalidate, and null on a node
    /// built by the default constructor until something sets it.
    /// </summary>
    private String m_text;                             
    /// <summary>
    /// Marks around this part: a left mark, a right mark, both (the Double values) or None.
    /// </summary>
    private SectionNumberPunctuation m_punct;          
    private SectionNumberStyle m_style;                
    /// <summary>
    /// Numeric position from the style's order function. A value of 0 means the text did not parse
    /// in the current style (see the Style setter).
    /// </summary>
    private int m_order;                          
    /// <summary>
    /// Set when SetTextPart parsed a number and kept it. SetText may clear it again when a trailing
    /// dash or slash is not followed by a valid part.
    /// </summary>
    private bool m_isValid;                            
    /// <summary>
    /// Order gaps to the neighbouring items, set from outside. CanFollow accepts a pair whose gaps
    /// agree before it checks the usual step. CopyFrom does not copy them and Equals does not
    /// compare them.
    /// </summary>
    private int m_nextItemOrderDifference;             
    private int m_prevItemOrderDifference;            
    /// <summary>
    /// Forward and back links of the chain. CopyFrom and Append keep both directions in step, while
    /// DelNext clears only the forward one.
    /// </summary>
    private SectionNumberTextPart m_next;             
    private SectionNumberTextPart m_prev;             
    /// <summary>
    /// Which optional marks SetTextPart recognises, copied from configuration in Init. '(', ')' and
    /// '.' are recognised regardless of these switches.
    /// </summary>
    private bool m_recognizeBrackets;                  
    private bool m_recognizeColon;                     
    private bool m_recognizeDash;                      
    private bool m_recognizeSlash;                     
    private bool m_recognizeBackslash;                 
    private bool m_recognizeQuote;                    
    private bool m_recognizeDblQuote;                 
    private bool m_recognizeComma;                     

    public SectionNumberTextPart Next
    {
      get { return m_next; }
      set { m_next = value; }
    }

    public SectionNumberTextPart Prev
    {
      get { return m_prev; }
      set { m_prev = value; }
    }


    public String Text
    {
      get { return m_text; }
      set { m_text = value; }
    }

    /// <summary>
    /// Computed from the text each time it is read, so it follows changes made through Text and
    /// BuildText.
    /// </summary>
    public StrCase Case
    {
      get { return StringUtil.GetCase(m_text); }
    }

    public SectionNumberPunctuation Punctuation
    {
      get { return m_punct; }
      set { m_punct = value; }
    }

    public SectionNumberStyle Style
    {
      get { return m_style; }
      set
      {
        // Setting the style re-derives the order from the current text through that style's order
        // function, passing a copy with a NUL appended as a terminator. A zero order marks the
        // part invalid, so Text must be set before Style.
        m_style = value;
        String passedText = m_text + '\u0000';
        m_order = SectionNumber.OrderFunc(m_style)(ref passedText);
        m_isValid = 0 != m_order;
      }
    }

    /// <summary>
    /// Sets the style alone and leaves Order, Valid and Text untouched, unlike Style.
    /// </summary>
    public SectionNumberStyle NumStyle
    {
      set { m_style = value; }
    }

    public int Order
    {
      get { return m_order; }
      set { m_order = value; }
    }

    public bool Valid
    {
      get { return m_isValid; }
      set { m_isValid = value; }
    }

    /// <summary>
    /// Counts this node and every node after it. Nodes before it are not counted, so the result is
    /// the length of the chain from here.
    /// </summary>
    public int PartCount
    {
      get
      {
        int count = 1;
        for ( SectionNumberTextPart nextTextPart = m_next; null != nextTextPart; nextTextPart = nextTextPart.Next )
        {
          count++;
        }
        return count;
      }
    }

    /// <summary>
    /// Walks i links forward from this node. Index 0 and any negative index give this node,
    /// PartCount-1 gives the last node, and an index of PartCount yields null.
    /// </summary>
    public SectionNumberTextPart this[int i]
    {
      get
      {
        SectionNumberTextPart itemTextPart = this;
        while ( i > 0 )
        {
          itemTextPart = itemTextPart.Next;
          --i;
        }
        return itemTextPart;
      }
    }


    /// <summary>
    /// Walks the chain twice, once to count and once to index, so its cost grows with the chain
    /// length.
    /// </summary>
    public SectionNumberTextPart LastPart
    {
      get { return this[PartCount - 1]; }
    }

    public int NextItemOrderDifference
    {
      get { return m_nextItemOrderDifference; }
      set { m_nextItemOrderDifference = value; }
    }

    public int PrevItemOrderDifference
    {
      get { return m_prevItemOrderDifference; }
      set { m_prevItemOrderDifference = value; }
    }


    /// <summary>
    /// Leaves Text null and Valid false until SetText, CopyFrom or the setters fill them.
    /// </summary>
    public SectionNumberTextPart()
    {
      Init();
    }

    /// <summary>
    /// Parses aText as a chain that starts at this node. aCharPos receives how many characters were
    /// consumed, and aTextAfter receives the text that SetText left after the parsed chain. SetText
    /// builds each following part with this constructor, so parsing recurses once per part.
    /// </summary>
    public SectionNumberTextPart(String aText, ref int aCharPos, ref String aTextAfter)
    {
      Init();
      aText = SetText(aText, ref aCharPos);
      // Every branch below hands back SetText's remainder unchanged.
      if (-1 != aCharPos && !String.IsNullOrEmpty(aText) && aCharPos < aText.Length)
      {
        if (Valid && 1 == aCharPos && '%' == aText[0])
        {
          aTextAfter = aText;
        }
        else
        {
          aTextAfter = aText;
        }
      }
      else
      {
        aTextAfter = aText;
      }
    }

    /// <summary>
    /// Deep copy of aSource and of every part after it. The copy's Prev is null, so it starts a
    /// detached chain.
    /// </summary>
    public SectionNumberTextPart(SectionNumberTextPart aSource)
    {
      Init();
      CopyFrom(aSource);
    }

    /// <summary>
    /// Copies text, marks, style, order and validity, and rebuilds the rest of the chain by
    /// recursive copy construction. Prev and the neighbour order differences keep this node's own
    /// values. Copying from itself returns at once, because DelNext would otherwise drop the chain
    /// it is about to read.
    /// </summary>
    public SectionNumberTextPart CopyFrom(SectionNumberTextPart aSrc)
    {
      if (aSrc == this)
      {
        return this;
      }
      DelNext();
      m_text = aSrc.Text;
      m_punct = aSrc.Punctuation;
      m_style = aSrc.Style;
      m_order = aSrc.Order;
      m_isValid = aSrc.Valid;
      if (null != aSrc.Next)
      {
        SectionNumberTextPart nxt = new SectionNumberTextPart(aSrc.Next);
        m_next = nxt;
        nxt.Prev = this;
      }

      return this;
    }

    /// <summary>
    /// Resets the node to an empty, invalid single part. Init clears marks, style, order and links
    /// and re-reads the configuration switches, and the text becomes empty rather than null.
    /// </summary>
    public void Invalidate()
    {
      DelNext();
      m_text = String.Empty;
      Init();
    }

    /// <summary>
    /// Casts to object so the null tests do not call this operator again. Two nulls are equal;
    /// otherwise Equals decides.
    /// </summary>
    public static bool operator ==(SectionNumberTextPart a, SectionNumberTextPart b)
    {
      return (null == (object) a) ? (null == (object) b) : (a.Equals((object) b));
    }

    public static bool operator !=(SectionNumberTextPart a, SectionNumberTextPart b)
    {
      return (null == (object) a) ? (null != (object) b) : (!a.Equals((object) b));
    }

    /// <summary>
    /// Two parts are equal when marks, style, order, validity and ordinal text all match and the
    /// following parts are equal too, compared recursively through == on Next. Prev and the
    /// neighbour order differences are not compared.
    /// </summary>
    public override bool Equals(Object obj)
    {
      SectionNumberTextPart s = obj as SectionNumberTextPart;
      if (s != null)
      {
        if (s.Punctuation != m_punct)
        {
          return false;
        }
        if (s.Style != m_style)
        {
          return false;
        }
        if (s.Order != m_order)
        {
          return false;
        }
        if (s.Valid != m_isValid)
        {
          return false;
        }
        if (String.CompareOrdinal(s.Text, m_text) != 0)
        {
          return false;
        }
        if (null != s.m_next)
        {
          return (null != m_next) && (s.Next == m_next);
        }
        return null == m_next;
      }
      return false;
    }

    /// <summary>
    /// Combines only order and text, both of which Equals requires to match, so equal parts give
    /// equal hashes.
    /// </summary>
    public override int GetHashCode()
    {
      return ((((13 * 7) + m_order.GetHashCode()) * 7) + m_text.GetHashCode());
    }

    /// <summary>
    /// Joins the chain with '.' wherever no mark already separates two parts.
    /// </summary>
    public String GetWholeText()
    {
      return GetWholeText('.');
    }

    /// <summary>
    /// Builds the chain's text part by part from GetPunctuatedText and inserts aNoPunctSepChar only
    /// where the previous part has no right-side mark and the current part has no left-side mark.
    /// Example: "1" (RightDot) then "2" (None) gives "1.2" with no separator added; "1" and "2"
    /// both None also give "1.2" because the separator is added; "1" (None) then "a" (RightParen)
    /// gives "1.a)".
    /// </summary>
    public String GetWholeText(char aNoPunctSepChar)
    {
      StringBuilder wholeText = new StringBuilder();
      SectionNumberTextPart prevTextPart = null;
      for ( SectionNumberTextPart currTextPart = this; null != currTextPart; currTextPart = currTextPart.Next )
      {
        if (null != prevTextPart)
        {
          // A double mark, RightColon or any other right mark on the previous part already ends
          // it, so no separator follows.
          switch (prevTextPart.m_punct)
          {
            case SectionNumberPunctuation.None:
            case SectionNumberPunctuation.LeftParen:
            case SectionNumberPunctuation.LeftBracket:
            case SectionNumberPunctuation.LeftDot:
            case SectionNumberPunctuation.LeftDash:
            case SectionNumberPunctuation.LeftSlash:
            case SectionNumberPunctuation.LeftBackslash:
            case SectionNumberPunctuation.LeftQuote:
            case SectionNumberPunctuation.LeftDblQuote:
            case SectionNumberPunctuation.LeftComma:
              // A left or double mark on the current part already opens it, so no separator is
              // added.
              switch (currTextPart.m_punct)
              {
                case SectionNumberPunctuation.None:
                case SectionNumberPunctuation.RightParen:
                case SectionNumberPunctuation.RightBracket:
                case SectionNumberPunctuation.RightDot:
                case SectionNumberPunctuation.RightDash:
                case SectionNumberPunctuation.RightColon:
                case SectionNumberPunctuation.RightSlash:
                case SectionNumberPunctuation.RightBackslash:
                case SectionNumberPunctuation.RightQuote:
                case SectionNumberPunctuation.RightDblQuote:
                case SectionNumberPunctuation.RightComma:
                {
                  wholeText.Append(aNoPunctSepChar);
                  break;
                }
              }
              break;
          }
        }
        wholeText.Append(currTextPart.GetPunctuatedText());
        prevTextPart = currTextPart;
      }
      return wholeText.ToString();
    }

    /// <summary>
    /// Wraps the text in its marks through a format in which {0} is the left mark, {1} the text and
    /// {2} the right mark. For example, RightParen on "a" gives "a)", DoubleParen gives "(a)", and
    /// DoubleQuote puts a single quote on both sides. A mark value with no case here keeps the
    /// "{1}" format and returns the bare text.
    /// </summary>
    public String GetPunctuatedText()
    {
      if (SectionNumberPunctuation.None == m_punct)
      {
        return m_text;
      }

      String format = "{1}";
      char leftPunct = '\u0000';
      char rightPunct = '\u0000';
      switch (m_punct)
      {
        case SectionNumberPunctuation.LeftParen:
          format = "{0}{1}";
          leftPunct = '(';
          break;
        case SectionNumberPunctuation.DoubleParen:
          format = "{0}{1}{2}";
          leftPunct = '(';
          rightPunct = ')';
          break;
        case SectionNumberPunctuation.LeftBracket:
          format = "{0}{1}";
          leftPunct = '[';
          break;
        case SectionNumberPunctuation.DoubleBracket:
          format = "{0}{1}{2}";
          leftPunct = '[';
          rightPunct = ']';
          break;
        case SectionNumberPunctuation.LeftDot:
          format = "{0}{1}";
          leftPunct = '.';
          break;
        case SectionNumberPunctuation.LeftDash:
          format = "{0}{1}";
          leftPunct = '-';
          break;
        case SectionNumberPunctuation.LeftSlash:
          format = "{0}{1}";
          leftPunct = '/';
          break;
        case SectionNumberPunctuation.LeftBackslash:
          format = "{0}{1}";
          leftPunct = '\\';
          break;
        case SectionNumberPunctuation.LeftQuote:
          format = "{0}{1}";
          leftPunct = '\'';
          break;
        case SectionNumberPunctuation.LeftDblQuote:
          format = "{0}{1}";
          leftPunct = '"';
          break;
        case SectionNumberPunctuation.DoubleQuote:
          format = "{0}{1}{2}";
          leftPunct = '\'';
          rightPunct = '\'';
          break;
        case SectionNumberPunctuation.DoubleDblQuote:
          format = "{0}{1}{2}";
          leftPunct = '"';
          rightPunct = '"';
          break;
        case SectionNumberPunctuation.LeftComma:
          format = "{0}{1}";
          leftPunct = ',';
          break;
        case SectionNumberPunctuation.RightParen:
          format = "{1}{2}";
          rightPunct = ')';
          break;
        case SectionNumberPunctuation.RightBracket:
          format = "{1}{2}";
          rightPunct = ']';
          break;
        case SectionNumberPunctuation.RightDot:
          format = "{1}{2}";
          rightPunct = '.';
          break;
        case SectionNumberPunctuation.RightDash:
          format = "{1}{2}";
          rightPunct = '-';
          break;
        case SectionNumberPunctuation.RightColon:
          format = "{1}{2}";
          rightPunct = ':';
          break;
        case SectionNumberPunctuation.RightSlash:
          format = "{1}{2}";
          rightPunct = '/';
          break;
        case SectionNumberPunctuation.RightBackslash:
          format = "{1}{2}";
          rightPunct = '\\';
          break;
        case SectionNumberPunctuation.RightQuote:
          format = "{1}{2}";
          rightPunct = '\'';
          break;
        case SectionNumberPunctuation.RightDblQuote:
          format = "{1}{2}";
          rightPunct = '"';
          break;
        case SectionNumberPunctuation.RightComma:
          format = "{1}{2}";
          rightPunct = ',';
          break;
      }
      return String.Format(format, leftPunct, m_text, rightPunct);
    }

    /// <summary>
    /// Same as the full form with checkItemFive false, so the step is one.
    /// </summary>
    public bool CanFollow(SectionNumberTextPart aOther, int aIgnoreFlags, bool bOrderDifferenceMustBeOne)
    {
      return CanFollow(aOther, aIgnoreFlags, bOrderDifferenceMustBeOne, false);
    }

    /// <summary>
    /// Tells whether this number may come directly after aOther in a list. Both numbers need the
    /// same part count. If all parts but the last match under IsSamePrefix, the last parts are
    /// compared by mark, case and style and then by order. If they do not match, the only accepted
    /// case is a new parent number whose last part restarts at 1, which the branch below handles.
    /// </summary>
    public bool CanFollow(SectionNumberTextPart aOther, int aIgnoreFlags, bool bOrderDifferenceMustBeOne, bool checkItemFive)
    {
      int partCnt = PartCount;
      if (partCnt != aOther.PartCount)
      {
        return false;
      }

      // When the prefix differs, the pair is accepted only if everything before the last two parts
      // matches, the second-to-last Arabic parts step by exactly one, and this number's last part
      // is 1. Example: "1.3.1" after "1.2.7" passes, since "1" matches, 3 = 2 + 1 and the last
      // order is 1. The last order of aOther is not checked.
      if (!IsSamePrefix(aOther, partCnt - 1, aIgnoreFlags))
      {
        if (partCnt < 2)
        {
          return false;
        }

        if (!IsSamePrefix(aOther, partCnt - 2, aIgnoreFlags))
        {
          return false;
        }

        // Two General last parts waive the Arabic style requirement on the last parts, but this
        // number's last part must still have order 1.
        bool allowEvenIfLastTwoTheSame = SectionNumberStyle.General == LastPart.Style && SectionNumberStyle.General == aOther.LastPart.Style;

        if (SectionNumberStyle.ArabicCardinal != LastPart.Style && !allowEvenIfLastTwoTheSame)
        {
          return false;
        }
        if (1 != LastPart.Order)
        {
          return false;
        }

        if (SectionNumberStyle.ArabicCardinal != this[partCnt - 2].Style)
        {
          return false;
        }
        
        int thisOrder = this[partCnt - 2].Order;

        if (SectionNumberStyle.ArabicCardinal != aOther.LastPart.Style && !allowEvenIfLastTwoTheSame)
        {
          return false;
        }
        
        if (SectionNumberStyle.ArabicCardinal != aOther[partCnt - 2].Style)
        {
          return false;
        }
              
        if (thisOrder - 1 != aOther[partCnt - 2].Order)
        {
          return false;
        }
        return true;
      }

      // Works on copies of the two last parts; because each is the last of its chain, each copy is
      // a single node.
      SectionNumberTextPart lastTextPart = new SectionNumberTextPart(LastPart);
      SectionNumberTextPart aOtherLastTextPart = new SectionNumberTextPart(aOther.LastPart);
      
      if ( 0 == (aIgnoreFlags & SecNumNoPunct) && lastTextPart.Punctuation != aOtherLastTextPart.Punctuation )
      {
        return false;
      }
      
      if ( 0 == (aIgnoreFlags & SecNumNoCase) && StringUtil.GetCase( lastTextPart.Text ) != StringUtil.GetCase( aOtherLastTextPart.Text ))
      {
        return false;
      }
      
      // style and otherStyle receive orders, not style values. They hold either the parsed orders
      // or, when style is ignored, the order that TextToStyle reports through its second argument,
      // which is also how SetTextPart uses it.
      int style = 0;
      int otherStyle = 0;
      if ( 0 == ( aIgnoreFlags & SecNumNoStyle ) )
      {
        if ( lastTextPart.Style != aOtherLastTextPart.Style )
        {
          // Different styles are allowed only when this part is DoubleAlpha and aOther's part is
          // Alpha.
          if ( !(SectionNumberStyle.DoubleAlpha == lastTextPart.Style && SectionNumberStyle.Alpha == aOtherLastTextPart.Style ))
          {
            return false;
          }
        }
        style = lastTextPart.Order;
        otherStyle = aOtherLastTextPart.Order;
      }
      else
      {
        String text = lastTextPart.m_text;
        SectionNumber.TextToStyle(ref text, ref style);
        String otherText = aOtherLastTextPart.Text;
        SectionNumber.TextToStyle(ref otherText, ref otherStyle);
      }
      
      // Step check. A positive PrevItemOrderDifference that matches aOther's
      // NextItemOrderDifference accepts the pair outright. Otherwise the step is 1, or 2 with
      // checkItemFive, so 5 follows 3. When both orders are whole hundreds from 100 to 900, the
      // hundreds digits are compared instead, so 300 follows 200. Without
      // bOrderDifferenceMustBeOne, any larger order is enough.
      if (bOrderDifferenceMustBeOne)
      {
        if ( PrevItemOrderDifference > 0 && PrevItemOrderDifference == aOther.NextItemOrderDifference )
        {
          return true;
        }
        int orderIncrement = 1;
        if ( checkItemFive )
        {
          orderIncrement++;
        }
        if ( style >= 100 && style <= 900 && 0 == style % 100 && otherStyle >= 100 && otherStyle <= 900 && 0 == otherStyle % 100 )
        {
          return (style/100 == otherStyle/100 + orderIncrement);
        }
        return (style == otherStyle + orderIncrement );
      }
      return (style > otherStyle );
    }
    
    /// <summary>
    /// Requires a step of one, without the doubled step.
    /// </summary>
    public bool CanFollow(SectionNumberTextPart aOther, int aIgnoreFlags)
    {
      return CanFollow(aOther, aIgnoreFlags, true);
    }

    /// <summary>
    /// Mirror of CanFollow with the roles swapped, which always uses the single step.
    /// </summary>
    public bool CanPrecede(SectionNumberTextPart aOther, int aIgnoreFlags, bool bOrderDifferenceMustBeOne)
    {
      return aOther.CanFollow(this, aIgnoreFlags, bOrderDifferenceMustBeOne);
    }
    
    public bool CanPrecede(SectionNumberTextPart aOther, int aIgnoreFlags)
    {
      return CanPrecede(aOther, aIgnoreFlags, true);
    }

    /// <summary>
    /// Defaults bOrderDifferenceMustBeOne to true.
    /// </summary>
    public bool CanFollowAlphaDigit(SectionNumberTextPart aOther, int aIgnoreFlags)
    {
      return CanFollowAlphaDigit(aOther, aIgnoreFlags, true);
    }

    /// <summary>
    /// Variant of CanFollow for a pair in which one last part is DigitAlpha and the other
    /// ArabicCardinal. The branch for a differing prefix matches CanFollow's, without the General
    /// exception. When the prefix is the same, the last parts must differ in case unless case is
    /// ignored, and the result accepts equal orders as well as one-higher orders.
    /// </summary>
    public bool CanFollowAlphaDigit(SectionNumberTextPart aOther, int aIgnoreFlags, bool bOrderDifferenceMustBeOne)
    {
      int partCnt = PartCount;
      if (partCnt != aOther.PartCount)
      {
        return false;
      }

      if (!IsSamePrefix(aOther, partCnt - 1, aIgnoreFlags))
      {
        if (partCnt < 2)
        {
          return false;
        }

        if (!IsSamePrefix(aOther, partCnt - 2, aIgnoreFlags))
        {
          return false;
        }

        if (SectionNumberStyle.ArabicCardinal != LastPart.Style)
        {
          return false;
        }
        if (1 != LastPart.Order)
        {
          return false;
        }

        if (SectionNumberStyle.ArabicCardinal != this[partCnt - 2].Style)
        {
          return false;
        }
        
        int thisOrder = this[partCnt - 2].Order;

        if (SectionNumberStyle.ArabicCardinal != aOther.LastPart.Style)
        {
          return false;
        }
        
        if (SectionNumberStyle.ArabicCardinal != aOther[partCnt - 2].Style)
        {
          return false;
        }
              
        if (thisOrder - 1 != aOther[partCnt - 2].Order)
        {
          return false;
        }
        return true;
      }
      
      SectionNumberTextPart lastTextPart = new SectionNumberTextPart(LastPart);
      SectionNumberTextPart aOtherLastTextPart = new SectionNumberTextPart(aOther.LastPart);
      
      if ( 0 == (aIgnoreFlags & SecNumNoPunct) && lastTextPart.Punctuation != aOtherLastTextPart.Punctuation )
      {
        return false;
      }
      
      // The same case on both sides fails here: exactly one side must be lower case, and the other
      // upper or mixed case.
      if ( 0 == (aIgnoreFlags & SecNumNoCase) )
      {
        StrCase lastTextCase = StringUtil.GetCase(lastTextPart.Text);
        StrCase aOtherLastTextCase = StringUtil.GetCase(aOtherLastTextPart.Text);
        bool allowed = false;
        if ( ( StrCase.UPPER == lastTextCase || StrCase.MIXED == lastTextCase ) && StrCase.LOWER == aOtherLastTextCase )
        {
          allowed = true;
        }
        else if ( ( StrCase.UPPER == aOtherLastTextCase || StrCase.MIXED == aOtherLastTextCase ) && StrCase.LOWER == lastTextCase )
        {
          allowed = true;
        }
        if (!allowed)
        {
          return false;
        }
      }
      
      int style = 0;
      int otherStyle = 0;
      if ( 0 == ( aIgnoreFlags & SecNumNoStyle ) )
      {
        // One of the two last parts must be DigitAlpha and the other ArabicCardinal, in either
        // order.
        if ( ( SectionNumberStyle.DigitAlpha != lastTextPart.Style || SectionNumberStyle.ArabicCardinal != aOtherLastTextPart.Style )
          && ( SectionNumberStyle.ArabicCardinal != lastTextPart.Style || SectionNumberStyle.DigitAlpha != aOtherLastTextPart.Style ) )
        {
          return false;
        }
        style = lastTextPart.Order;
        otherStyle = aOtherLastTextPart.Order;
        // A DigitAlpha order drops its last two decimal digits so that it can be compared with the
        // Arabic order, so 305 becomes 3. Example: after Arabic 3, DigitAlpha orders 3xx and 4xx
        // both pass.
        if ( SectionNumberStyle.DigitAlpha == lastTextPart.Style )
        {
          style = (style - style % 100) / 100;
        }
        else if ( SectionNumberStyle.DigitAlpha == aOtherLastTextPart.Style )
        {
          otherStyle = (otherStyle - (otherStyle % 100)) / 100;
        }
      }
      else
      {
        String text = lastTextPart.Text;
        SectionNumber.TextToStyle(ref text, ref style);
        String otherText = aOtherLastTextPart.Text;
        SectionNumber.TextToStyle(ref otherText, ref otherStyle);
      }
      
      // Unlike CanFollow, an equal order is accepted as well as a step of one.
      return (otherStyle == style) || ( otherStyle + 1 == style );
    }
    
    /// <summary>
    /// True when this number has exactly one more part than aOther and its leading parts match all
    /// of aOther, as "2.1" does under "2".
    /// </summary>
    public bool MustBeChildOf(SectionNumberTextPart aOther, int aIgnoreFlags)
    {
      int parentPartCnt = aOther.PartCount;
      int partCnt = PartCount;
      if (partCnt != parentPartCnt + 1)
      {
        return false;
      }
      return IsSamePrefix(aOther, parentPartCnt, aIgnoreFlags);
    }
    
    /// <summary>
    /// Compares the first aCount parts of the two chains pairwise with IsSamePart. A negative count
    /// fails, a count of zero always matches, and a chain that ends before aCount parts fails.
    /// </summary>
    public bool IsSamePrefix(SectionNumberTextPart aOther, int aCount, int aIgnoreFlags)
    {
      if (aCount < 0)
      {
        return false;
      }

      if (0 == aCount)
      {
        return true;
      }
      
      // The loop walks copies of both chains, starting from these nodes.
      SectionNumberTextPart thisTextPart = new SectionNumberTextPart(this);
      SectionNumberTextPart otherTextPart = new SectionNumberTextPart(aOther);
      
      for (int i = 0; i < aCount; i++)
      {
        if (null == thisTextPart || null == otherTextPart)
        {
          return false;
        }
        
        int ignoreFlags = aIgnoreFlags;

        // When one side ends here and the other continues past a right mark (RightDot,
        // DoubleBracket or DoubleParen), marks are ignored for this pair, so "2" alone matches the
        // "2." that starts "2.1".
        if ((null == thisTextPart.Next && null != otherTextPart.Next && IsRightPunct(otherTextPart.Punctuation)) ||
            ( null == otherTextPart.Next && null != thisTextPart.Next && IsRightPunct(thisTextPart.Punctuation)))
        {
          ignoreFlags |= SecNumNoPunct;
        }
        
        if (!thisTextPart.IsSamePart(otherTextPart, ignoreFlags))
        {
          return false;
        }

        thisTextPart = thisTextPart.Next;
        otherTextPart = otherTextPart.Next;
      }
      return true;
    }

    /// <summary>
    /// Whole-chain match: equal part counts and every part alike under the flags.
    /// </summary>
    public bool IsSame(SectionNumberTextPart otherTextPart, int ignoreFlags)
    {
      int partCount = PartCount;
      return ( partCount == otherTextPart.PartCount && IsSamePrefix(otherTextPart, partCount, ignoreFlags));
    }
    
    /// <summary>
    /// Used by IsSamePrefix. Only these three count as right marks there; RightParen and RightDash
    /// do not.
    /// </summary>
    public static bool IsRightPunct(SectionNumberPunctuation sectionNbrPunctuation)
    {
      return (SectionNumberPunctuation.RightDot == sectionNbrPunctuation
        || SectionNumberPunctuation.DoubleBracket == sectionNbrPunctuation
        || SectionNumberPunctuation.DoubleParen == sectionNbrPunctuation );
    }
    
    /// <summary>
    /// Cuts the chain after this node. The detached node keeps its Prev link back to this node.
    /// </summary>
    public void DelNext()
    {
      m_next = null;
    }
    
    /// <summary>
    /// Appends the parts of the source that this chain does not already end with. For a source of
    /// more than one part, the loop looks from this node onward for the first node whose remaining
    /// parts match the start of the source. skipCount then holds the overlap length, or 0 when
    /// nothing matches. Example: merging "2.3" into "1.2" first compares "1.2" with "2.3" and
    /// fails, then matches "2" with "2" for an overlap of 1, and appends "3" to give "1.2.3".
    /// </summary>
    public bool Merge(SectionNumberTextPart sourceSectionNumberTextPart, int ignoreFlags)
    {
      int skipCount = 0;
      // A single-part source skips the search and is appended whole.
      if ( null != sourceSectionNumberTextPart.Next )
      {
        skipCount = PartCount;
        SectionNumberTextPart curr = this;
        while (null != curr)
        {
          if (curr.IsSamePrefix(sourceSectionNumberTextPart, skipCount, ignoreFlags))
          {
            break;
          }
          curr = curr.Next;
          skipCount--;
        }
      }
      
      SectionNumberTextPart lastpart = sourceSectionNumberTextPart;
      for (int i = 0; i < skipCount; i++)
      {
        lastpart = lastpart.Next;
      }
      // The source lay entirely within the overlap, so nothing is appended and false is returned.
      if ( null == lastpart )
      {
        return false;
      }
      
      Append(lastpart);
      return true;
    }

    /// <summary>
    /// Appends a copy of the source chain after this chain's last node and links both directions.
    /// Where the old last part's right mark and the new part's left mark are the same character,
    /// the left mark is cleared so it is not written twice: "1." followed by ".2" gives "1.2".
    /// </summary>
    public void Append(SectionNumberTextPart sourceSectionNumberTextPart)
    {
      SectionNumberTextPart curr = this;
      while (null != curr.Next)
      {
        curr = curr.Next;
      }

      SectionNumberTextPart nxt = new SectionNumberTextPart(sourceSectionNumberTextPart) {Prev = curr};

      curr.Next = nxt;

      switch (curr.Punctuation)
      {
        case SectionNumberPunctuation.RightDot:
          if (SectionNumberPunctuation.LeftDot == nxt.Punctuation)
          {
            nxt.Punctuation = SectionNumberPunctuation.None;
          }
          break;
        
        case SectionNumberPunctuation.RightDash:
          if (SectionNumberPunctuation.LeftDash == nxt.Punctuation)
          {
            nxt.Punctuation = SectionNumberPunctuation.None;
          }
          break;

        case SectionNumberPunctuation.RightSlash:
          if (SectionNumberPunctuation.LeftSlash == nxt.Punctuation)
          {
            nxt.Punctuation = SectionNumberPunctuation.None;
          }
          break;

        case SectionNumberPunctuation.RightQuote:
          if (SectionNumberPunctuation.LeftQuote == nxt.Punctuation)
          {
            nxt.Punctuation = SectionNumberPunctuation.None;
          }
          break;
        
        case SectionNumberPunctuation.RightDblQuote:
          if (SectionNumberPunctuation.LeftDblQuote == nxt.Punctuation)
          {
            nxt.Punctuation = SectionNumberPunctuation.None;
          }
          break;
        
        case SectionNumberPunctuation.RightComma:
          if (SectionNumberPunctuation.LeftComma == nxt.Punctuation)
          {
            nxt.Punctuation = SectionNumberPunctuation.None;
          }
          break;
      }
    }
    
    /// <summary>
    /// Drops the last count parts by cutting after the node at PartCount-count-1; with three parts
    /// and count 1, the chain keeps two. Zero or negative counts do nothing. A count of PartCount
    /// or more gives a negative index, which the indexer maps to this node, so one part remains.
    /// </summary>
    public void RemoveSuffix(int count)
    {
      if ( count <= 0 )
      {
        return;
      }
      this[PartCount - count - 1].DelNext();
    }

    /// <summary>
    /// Debug form with the style name and order, e.g. "Roman(4)". Text and marks are not shown.
    /// </summary>
    public override String ToString()
    {
      StringBuilder str = new StringBuilder();
      str.Append(Enum.GetName(typeof (SectionNumberStyle), Style));
      str.Append('(');
      str.Append(Order);
      str.Append(')');
      return str.ToString();
    }
    
    /// <summary>
    /// Resets every field except m_text and re-reads the configuration switches, so a part picks up
    /// configuration changes only when it is initialised or invalidated.
    /// </summary>
    private void Init()
    {
     m_punct = SectionNumberPunctuation.None;
      m_style = SectionNumberStyle.Unknown;
      m_order = 0;
      m_isValid = false;
      m_next = null;
      m_prev = null;
      m_nextItemOrderDifference = 0;
      m_prevItemOrderDifference = 0;
      InitConfigurableVars();
    }
    
    private void InitConfigurableVars()
    {
      C.Configuration aConfig = C.Configuration.Instance;
      m_recognizeBrackets = aConfig.DocumentAnalysis_secNumPunctBracket;
      m_recognizeColon = aConfig.DocumentAnalysis_secNumPunctColon;
      m_recognizeDash = aConfig.DocumentAnalysis_secNumPunctDash;
      m_recognizeSlash = aConfig.DocumentAnalysis_secNumPunctSlash;
      m_recognizeBackslash = aConfig.DocumentAnalysis_secNumPunctBackslash;
      m_recognizeQuote = aConfig.DocumentAnalysis_secNumPunctQuote;
      m_recognizeDblQuote = aConfig.DocumentAnalysis_secNumPunctDblQuote;
      m_recognizeComma = aConfig.DocumentAnalysis_secNumPunctComma;
    }

    /// <summary>
    /// Parses inputText into this node and, through the text constructor, into the parts after it.
    /// It returns the text left after the parsed chain and sets charPosition to the number of
    /// characters consumed. A null input returns null and leaves charPosition as it was.
    /// </summary>
    public String SetText(String inputText, ref int charPosition)
    {
      Invalidate();
      if (null == inputText)
      {
        return null;
      }
      // SetTextPart reads one part and returns the index where it stopped.
      charPosition = SetTextPart(inputText);
      inputText = inputText.Substring(charPosition);
      if ( m_isValid && !String.IsNullOrEmpty(inputText) )
      {
        int partText = 0;
        // Following parts are tried only after a valid part and only where SkipAllowedPartSpaces
        // allows a gap. partText is the number of characters it skipped, and a nonzero gap sets
        // newPart.
        if ( SectionNumber.SkipAllowedPartSpaces(inputText, ref partText) )
        {
          charPosition = charPosition + partText;
          inputText = inputText.Substring(partText);
          bool newPart = ( partText > 0 );
          String leftoverText = String.Empty;
          int addOn = 0;
          // Parses the rest of the text recursively; the checks below decide whether the result is
          // linked.
          SectionNumberTextPart nextPart = new SectionNumberTextPart(inputText, ref addOn, ref leftoverText);
          charPosition = charPosition + addOn;
          bool valid = nextPart.Valid;
          // A part that ends in a dash or a slash must be followed by a valid part; otherwise this
          // part is invalid too, as with "3-" at the end of the text.
          if ( !valid && m_recognizeDash && SectionNumberPunctuation.RightDash == m_punct )
          {
            m_isValid = false;
          }
          if ( !valid && SectionNumberPunctuation.RightSlash == m_punct )
          {
            m_isValid = false;
          }
          if ( valid )
          {
            // After a gap, a valid next part is still refused when this part ends in a dash (its
            // dash mark is then dropped), when the next part opens with a dash, or when
            // StringUtil.IsCharacterIgnoreCase matches the next part's text against 'a'.
            if ( newPart )
            {
              if ( SectionNumberPunctuation.RightDash == m_punct )
              {
                m_punct = SectionNumberPunctuation.None;
                valid = false;
              }
              valid &= ( SectionNumberPunctuation.LeftDash != nextPart.Punctuation );
              if (valid)
              {
                if ( newPart && StringUtil.IsCharacterIgnoreCase(nextPart.Text, 'a') )
                {
                  valid = false;
                }
              }
            }
          }
          // Only an accepted part is linked, and only then does the returned text skip past it.
          if (valid)
          {
            m_next = nextPart;
            nextPart.Prev = this;
            inputText = leftoverText;
          }
        }
      }
      return inputText;
    }

    /// <summary>
    /// Parses one part at the start of inputText: an optional left mark, the number read by
    /// SectionNumber.TextToStyle, and an optional right mark. It returns the index just after what
    /// it read. The part stays invalid, with 0 returned, when the text starts with white space, an
    /// unlisted symbol or a mark switched off in configuration, or when no style matches. It is
    /// also invalid when a '(' or '[' is left unclosed or when the number is listed as forbidden
    /// jargon.
    /// </summary>
    private int SetTextPart(String inputText)
    {
      String tryText = inputText;
      int tryChar = 0;
      Invalidate();
      if ( null == tryText )
      {
        return -1;
      }

      if (Char.IsWhiteSpace(tryText[tryChar]))
      {
        return tryChar;
      }

      if (!Char.IsLetterOrDigit(tryText[tryChar]))
      {
        switch (tryText[tryChar])
        {
          case '"':
          case '\'':
          case '(':
          case ',':
          case '-':
          case '.':
          case '/':
          case '[':
          case '\\':
          { 
            break;
          }
          default:
          {
            return tryChar;
          }
        }
      }
      
      char usChar = tryText[tryChar];
      int startChar = tryChar;
      switch (usChar)
      {
        // '(' and '.' open a part regardless of configuration; the other left marks depend on
        // their switches.
        case '(':
        {
          m_punct = SectionNumberPunctuation.LeftParen;
          tryChar++;
          break;
        }
        case '[':
        {
          if (!m_recognizeBrackets)
          {
            return tryChar;
          }
          m_punct = SectionNumberPunctuation.LeftBracket;
          tryChar++;
          break;
        }
        case '.':
        {
          m_punct = SectionNumberPunctuation.LeftDot;
          tryChar++;
          break;
        }
        case '-':
        {
          if (!m_recognizeDash)
          {
            return tryChar;
          }
          m_punct = SectionNumberPunctuation.LeftDash;
          tryChar++;
          break;
        }
        case '/':
        {
          if (!m_recognizeSlash)
          {
            return tryChar;
          }
          m_punct = SectionNumberPunctuation.LeftSlash;
          tryChar++;
          break;
        }
        case '\\':
        {
          if (!m_recognizeBackslash)
          {
            return tryChar;
          }
          m_punct = SectionNumberPunctuation.LeftBackslash;
          tryChar++;
          break;
        }
        case '\'':
        {
          if (!m_recognizeQuote)
          {
            return tryChar;
          }
          m_punct = SectionNumberPunctuation.LeftQuote;
          tryChar++;
          break;
        }
        case '\"':
        {
          if (!m_recognizeDblQuote)
          {
            return tryChar;
          }
          m_punct = SectionNumberPunctuation.LeftDblQuote;
          tryChar++;
          break;
        }
        case ',':
        {
          if (!m_recognizeComma)
          {
            return tryChar;
          }
          m_punct = SectionNumberPunctuation.LeftComma;
          tryChar++;
          break;
        }
      }
      
      // After any left mark except a dash, SkipAllowedPunctSpaces must accept what follows;
      // otherwise the part stays invalid and parsing stops there.
      switch (m_punct)
      {
        case SectionNumberPunctuation.None:
        case SectionNumberPunctuation.LeftDash:
        {
          break;
        }
        default:
        {
          if ( !SectionNumber.SkipAllowedPunctSpaces(tryText, ref tryChar))
          {
            return tryChar;
          }
          break;
        }
      }
      
      int styleOrderPos = tryChar;
      String styleOrderText = tryText.Substring(tryChar);
      // The code takes styleOrderText, as TextToStyle leaves it, to be the text after the number,
      // and IndexOf turns that remainder back into a position, delimPos, which marks the end of
      // the number.
      m_style = SectionNumber.TextToStyle(ref styleOrderText, ref m_order);
      if (123456 == m_order)
      {
        m_order = 1;
      }
      
      if (SectionNumberStyle.Unknown == m_style)
      {
        Invalidate();
        return (startChar);
      }
      
      tryChar = tryText.IndexOf(styleOrderText, StringComparison.Ordinal);
      m_isValid = true;

      int delimPos = tryChar;
      bool gotRightPunct = false;
      // Right marks. A ')' or ']' pairs with a matching left mark to make a Double mark, or stands
      // alone as a Right mark. '.', ':', ',', '/' and '\\' count only on a part with no left mark,
      // and '-' must also touch the number with nothing skipped in between. A quote only closes a
      // matching left quote.
      if (SectionNumber.SkipAllowedPunctSpaces(tryText, ref tryChar))
      {
        usChar = tryText[tryChar];
        
        switch (usChar)
        {
          case ')':
          {
            gotRightPunct = true;
            // With any other left mark, the ')' is noted but neither stored nor consumed.
            switch (m_punct)
            {
              case SectionNumberPunctuation.None:
                {
                m_punct = SectionNumberPunctuation.RightParen;
                  tryChar++;
                break;
              }
                case SectionNumberPunctuation.LeftParen:
                {
                  m_punct = SectionNumberPunctuation.DoubleParen;
                  tryChar++;
                break;
              }
            }
            break;
          }
          case ']':
          {
            if (!m_recognizeBrackets)
            {
              break;
            }

            gotRightPunct = true;
            switch (m_punct)
            {
              case SectionNumberPunctuation.None:
                {
                m_punct = SectionNumberPunctuation.RightBracket;
                  tryChar++;
                break;
              }
              case SectionNumberPunctuation.LeftBracket:
              {
                m_punct = SectionNumberPunctuation.DoubleBracket;
                tryChar++;
                break;
              }
            }
            break;
          }
          case '.':
          {
            if (SectionNumberPunctuation.None != m_punct)
            {
              break;
            }

            gotRightPunct = true;
            m_punct = SectionNumberPunctuation.RightDot;
            tryChar++;
            break;
          }
          // tryChar equals delimPos only if nothing was skipped after the number, so "3 -" gets no
          // dash mark.
          case '-':
          {
            if ( !m_recognizeDash || tryChar != delimPos || SectionNumberPunctuation.None != m_punct)
            {
               break;
            }

            gotRightPunct = true;
            m_punct = SectionNumberPunctuation.RightDash;
            tryChar++;
            break;
          }
          case ':':
          {
            if (!m_recognizeColon || (SectionNumberPunctuation.None != m_punct))
            {
              break;
            }

            gotRightPunct = true;
            m_punct = SectionNumberPunctuation.RightColon;
            tryChar++;
            break;
          }
          case '/':
          {
            if (!m_recognizeSlash || (SectionNumberPunctuation.None != m_punct))
            {
              break;
            }

            gotRightPunct = true;
            m_punct = SectionNumberPunctuation.RightSlash;
            tryChar++;
            break;
          }
          case '\\':
          {
            if (!m_recognizeBackslash || (SectionNumberPunctuation.None != m_punct))
            {
              break;
            }

            gotRightPunct = true;
            m_punct = SectionNumberPunctuation.RightBackslash;
            tryChar++;
            break;
          }
          case '\'':
          {
            if (!m_recognizeQuote)
            {
              break;
            }

            gotRightPunct = true;
            if (SectionNumberPunctuation.LeftQuote == m_punct)
            {
              m_punct = SectionNumberPunctuation.DoubleQuote;
              tryChar++;
            }
            break;
          }
          case '"':
          {
            if (!m_recognizeDblQuote)
            {
              break;
            }

            gotRightPunct = true;
            if (SectionNumberPunctuation.LeftDblQuote == m_punct)
            {
              m_punct = SectionNumberPunctuation.DoubleDblQuote;
              tryChar++;
            }
            break;
          }
          case ',':
          {
            if (!m_recognizeComma || (SectionNumberPunctuation.None != m_punct))
            {
              break;
            }

            gotRightPunct = true;
            m_punct = SectionNumberPunctuation.RightComma;
            tryChar++;
            break;
         }
        }
      }

      if (!gotRightPunct)
      {
        usChar = tryText[delimPos];
      }

      // An opening bracket still without its partner makes the part invalid: "(3" fails, while
      // "(3)" becomes DoubleParen.
      if (SectionNumberPunctuation.LeftParen == m_punct || SectionNumberPunctuation.LeftBracket == m_punct)
      {
        Invalidate();
        return (tryChar);
      }
      // The text is the number alone, from after any left mark up to the right mark
      // (GetPunctuatedText adds the marks).
      if (styleOrderPos < delimPos)
      {
        m_text = tryText.Substring(styleOrderPos, delimPos - styleOrderPos);
      }

      // A text of the ForbiddenInSectionNumber jargon type invalidates the part, though tryChar
      // still reports the characters read.
      if (Jargons.Instance.HasJargonType(m_text, JargonTypes.ForbiddenInSectionNumber))
      {
        Invalidate();
        return (tryChar);
      }

      return (tryChar);
    }
    /// <summary>
    /// Tells whether this part can be the first item of a list. Arabic and DigitAlpha parts need an
    /// order ending in 01 (1, 101, 201), and AlphaDigit parts accept orders ending in 00 or 01.
    /// DoubleAlpha parts need order 27, and the listed single-number styles need exactly 1. Invalid
    /// parts and unlisted styles never start a list.
    /// </summary>
    public bool CanStartList()
    {
      if (!Valid)
      {
        return false;
      }
      switch (m_style)
      {
        case SectionNumberStyle.ArabicCardinal:
        {
          return ( 1 == m_order % 100 );
        }
        case SectionNumberStyle.DigitAlpha:
        {
          return ( 1 == m_order % 100 );
        }
        case SectionNumberStyle.AlphaDigit:
        {
          return (0 == m_order % 100 || 1 == m_order % 100);
        }
        case SectionNumberStyle.AlphaW:
        case SectionNumberStyle.AlphaX:
        case SectionNumberStyle.AlphaY:
        case SectionNumberStyle.ArabicOrdinal:
        case SectionNumberStyle.TextCardinal:
        case SectionNumberStyle.TextOrdinal:
        case SectionNumberStyle.Alpha:
        case SectionNumberStyle.Roman:
        {
          return ( 1 == m_order );
        }
        case SectionNumberStyle.DoubleAlpha:
        {
          return ( 27 == m_order );
        }
      }
      return false;
    }

    public void IncrementOrder()
    {
      IncrementOrder(1);
    }
    
    /// <summary>
    /// Non-positive amounts are ignored. The style's text function regenerates the text from the
    /// new order; marks and Valid are left as they are.
    /// </summary>
    public void IncrementOrder(int amount)
    {
      if (amount <= 0)
      {
        return;
      }

      m_order += amount;
      BuildText();
    }
    
    public void DecrementOrder()
    {
      DecrementOrder(1);
    }

    /// <summary>
    /// No lower bound is checked here, so the order can reach zero or below before BuildText runs.
    /// </summary>
    public void DecrementOrder(int amount)
    {
      if (amount <= 0)
      {
        return;
      }

      m_order -= amount;
      BuildText();
    }
    
    /// <summary>
    /// Regenerates only the number text; marks live in m_punct and are added by GetPunctuatedText.
    /// </summary>
    public void BuildText()
    {
      SectionNumber.TextFunc_t textMaker = SectionNumber.TextFunc(m_style);
      m_text = textMaker(m_order);
    }

    /// <summary>
    /// Compares one pair of parts under the ignore flags: the marks; the style and order; the
    /// letter case, except for ArabicCardinal, ArabicOrdinal and DigitAlpha parts; and, when style
    /// is ignored, the texts compared ordinally without regard to case. With SecondItemStyles, "b)"
    /// and "b." match, while "b)" and "B." fail on case.
    /// </summary>
    private bool IsSamePart(SectionNumberTextPart otherSectionNbrTextPart, int ignoreFlags)
    {
      if (0 == (ignoreFlags & SecNumNoPunct) && m_punct != otherSectionNbrTextPart.Punctuation)
      {
        return false;
      }
      
      if (0 == (ignoreFlags & SecNumNoStyle) )
      {
        if (m_style != otherSectionNbrTextPart.m_style)
        {
          return false;
        }
        if (m_order != otherSectionNbrTextPart.m_order)
        {
          return false;
        }
      }
      
      if ( 0 == (ignoreFlags & SecNumNoCase))
      { 
        switch (m_style)
        {
          case SectionNumberStyle.ArabicCardinal:
          case SectionNumberStyle.ArabicOrdinal:
          case SectionNumberStyle.DigitAlpha:
          {
            break;
          }
          default:
          {
            if (StringUtil.GetCase(m_text) != StringUtil.GetCase( otherSectionNbrTextPart.m_text ))
            {
              return false;
            }
            break;
          }
        }
      }

      if (0 != (ignoreFlags & SecNumNoStyle))
      {
        if (String.Compare(m_text, otherSectionNbrTextPart.m_text, StringComparison.OrdinalIgnoreCase) != 0)
        {
          return false;
        }
      }

      return true;
    }
  }
}
