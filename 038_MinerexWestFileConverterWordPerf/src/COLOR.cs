/*
 * Pairs a start and end position with a bookmark name, optional new text and a one-byte color
 * code. The color code comes from looking up an RGB value in two static tables, and a flag bit is
 * added when new text is present. GetRgb maps a code back to an RGB value through the primary
 * table.
 */
namespace Minerex.West.FileConverter.WordPerfectConverter
{
  public class COLOR : DocCell
  {
    /// <summary>
    /// Indexed by color code; the 31 slots cover the codes 0–29 plus code 30, which ConvertColor
    /// returns when no table entry matches.
    /// </summary>
    static private  uint[] m_Rgb = new uint[31];
    static private  uint[] m_RgbAlt = new uint[30];

    /// <summary>
    /// Passes null new text, so the 0x80 flag bit is never set on objects built through this
    /// constructor.
    /// </summary>
    public  COLOR(bool    bPaired,
            string BkmName,
            int    FcBegin,
            uint   Rgb)
      : this(bPaired, BkmName, FcBegin, Rgb, null)
    {
    }
    private bool m_bPaired;
    private int m_FcBegin;
    private int m_FcEnd;
    private byte m_Color;
    private string m_BkmName = string.Empty;
    private string m_NewText = string.Empty;
    public  COLOR(bool    bPaired,
            string BkmName,
            int    FcBegin,
            uint   Rgb,
            string NewText)
    {
      // Null stays null and any other value is stored, so an empty string is kept but does not set
      // the flag below.
      m_NewText = null;
      m_BkmName = BkmName;

      if (NewText != null)
      {
        m_NewText = NewText;
      }

      m_bPaired = bPaired;
      m_FcBegin = FcBegin;
      m_FcEnd = 0;
      m_Color = ConvertColor(Rgb);

      if (!string.IsNullOrEmpty(NewText))
      {
        // The flag shares the byte with the table index, for example index 5 becomes 0x85.
        m_Color |= (byte)0x80;
      }
    }

    public int FcBegin
    {
      get
      {
        return m_FcBegin;
      }
      set
      {
        m_FcBegin = value;
      }
    }

    public int FcEnd
    {
      get
      {
        return m_FcEnd;
      }
      set
      {
        m_FcEnd = value;
      }
    }

    /// <summary>
    /// An end position of 0 counts as not yet closed.
    /// </summary>
    public bool IsClosed
    {
      get
      {
        return (m_FcEnd != 0);
      }
    }

    public bool IsPaired
    {
      get
      {
        return m_bPaired;
      }
    }

    public byte Color
    {
      get
      {
        return m_Color;
      }
    }

    public static uint GetRgb(byte Color)
    {
      return m_Rgb[Color];
    }

    public string BookmarkName
    {
      get
      {
        return m_BkmName;
      }
      set
      {
        m_BkmName = value;
      }
    }

    public string NewText
    {
      get
      {
        return m_NewText;
      }
      set
      {
        m_NewText = value;
      }
    }
    /// <summary>
    /// Searches the primary table first and then the alternate one, and the first match wins; both
    /// give the same 0–29 range, for example a value found only at m_RgbAlt[5] yields 5.
    /// </summary>
    static byte ConvertColor(uint Rgb)
    {
      for (short i = 0; i <= 29; i++)
      {
        if (m_Rgb[i] == Rgb)
        {
          return (byte)i;
        }
      }
      for (short i = 0; i <= 29; i++)
      {
        if (m_RgbAlt[i] == Rgb)
        {
          return (byte)i;
        }
      }
      return 30;
    }
  }
}
