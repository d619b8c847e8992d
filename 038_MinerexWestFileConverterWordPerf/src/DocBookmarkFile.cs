/*
 * Applies a text file of bookmark lines to the edited document. Each line gives paragraph and
 * position deltas, which a MapFile turns into a document position, and the entry then becomes
 * inserted bookmarks, flag characters and color changes. Open bookmarks wait in one list until
 * their close line arrives. Colors set by open bookmarks are kept on a second list whose tail is
 * the current color. The constructor opens the file, and ProcessFile then reads every line once,
 * removes the map and may rebuild the watermark bookmark at the end of the file. Clear or Dispose
 * closes the file and disposes the map.
 */
using System.IO;
using Minerex.West.Welvolia.Configuration;
using System.Drawing;
using System.Collections;
using Minerex.West.Common.Utilities;
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
  public class DocBookmarkFile : DocDpEdt, System.IDisposable
  {
    private TextReader m_File;
    private MapFile    m_Map;
    /// <summary>
    /// Running paragraph and in-paragraph counters; each line adds its deltas to them.
    /// </summary>
    private uint       m_ParagNo;
    private uint       m_Pos;
    /// <summary>
    /// Last accepted position; lines that map before it are dropped.
    /// </summary>
    private int        m_FcPrev;

    /// <summary>
    /// BKM_INFO records of bookmarks opened but not yet closed, in opening order.
    /// </summary>
    private DocList    m_BkmInfoList = new DocList();
    /// <summary>
    /// DocColor entries pushed by color-changing open bookmarks; the tail is the color in effect.
    /// </summary>
    private DocList    m_ColorList = new DocList();
    private string     m_FileName = string.Empty;
    private string     m_String = string.Empty;
    private Color      m_PrevClr = Color.Black;
    private IPreferenceKey _userPrefsKey;
    /// <summary>
    /// Null accepts every name; keys are bookmark names without their trailing O or C.
    /// </summary>
    private Hashtable m_allowedBkmNames = null;
    /// <summary>
    /// Static, so shared by every instance; ProcessFile acts on the value it held on entry.
    /// </summary>
    private static bool m_bWatermarkEnabled;
    /// <summary>
    /// No name table, so no bookmark is filtered out.
    /// </summary>
    public DocBookmarkFile( DocEdit docEdit,
                          MapFile mapFile,
                          string fileName) : this(docEdit,
                          mapFile,
                          fileName,
                          null)
    {
    }
    public DocBookmarkFile(DocEdit        docEdit,
                          MapFile        mapFile,
                          string         fileName,
                          Hashtable      allowedBkmNames
                )
      : base(docEdit)
    {
      m_File = null;
      m_Map = mapFile;
      m_allowedBkmNames = allowedBkmNames;

      // Counters are reset before the file is opened; a missing file throws with the map already
      // stored.
      InitData();
      OpenFile(fileName);
    }
    public void Dispose()
    {
      // The map passed to the constructor is disposed here along with the file, so this object
      // owns it.
      Clear();

      base.Dispose();
    }
    public void Clear()
    {
      CloseFile();

      if (m_Map != null)
      {
        m_Map.Dispose();
      }

      InitData();

      base.Clear();
    }
    /// <summary>
    /// Needs the file opened by the constructor; lines are read to the end, and the file stays open
    /// until Clear.
    /// </summary>
    public void ProcessFile()
    {
      // The flag is captured before being cleared, and only the captured value decides the
      // watermark step below.
      bool bool_OrigWatermarkEnabled = m_bWatermarkEnabled;
      m_bWatermarkEnabled = false;

      ReadBookmarks();


      // Each line is held in m_String, which ProcString reads.
      while ((m_String = m_File.ReadLine()) != null)
      {
        ProcString();
      }

      m_Map.RemoveMap();

      if (bool_OrigWatermarkEnabled)
      {
        // Delete current watermark
        DocBookmark wmBkm = null;
        // A null result means no watermark bookmark exists, and then nothing is deleted.
        DocBookmark WatermarkOpenBkm = FetchBkm("sys_watermark");
        if (WatermarkOpenBkm != wmBkm)
        {
          //skip over current flag char if watermark bkm is open
          int fc = WatermarkOpenBkm.FcEnd;
          Parser.GoTo(fc);

          // If a function code sits right at the bookmark end, the deleted range is extended past
          // it so the old flag character goes too.
          if (Parser.ReadNext(false, true) == ParseCode.FNC)
          {
            fc += Parser.Fnc.Size;
          }

          DeleteText(WatermarkOpenBkm.FcBegin, fc);
        }

        //Insert new watermark
        int FcEof = (int)Parser.Header.FileSize;
        DocPacket WatermarkPacket = new DocPacket();
        WatermarkPacket.SetBkm("sys_watermark", true);
        ushort WatermarkID = m_Edit.InsertPacket(WatermarkPacket);
        // Opening and closing bookmarks are both placed at the end-of-file position with the same
        // packet ID.
        InsertBookmark(FcEof, WatermarkID, true, true);
        InsertBookmark(FcEof, WatermarkID, true, false);
      }
    }
    private void OpenFile(string FileName)
    {
      m_FileName = FileName;

      if (!File.Exists(m_FileName))
      {
        throw new System.Exception(string.Format("Provided file name does not exist {0}", m_FileName));
      }

      // Any failure to open is rethrown as a plain exception carrying only the file name.
      try
      {
        m_File = new StreamReader(m_FileName);
      }
      catch
      {
        throw new System.Exception(string.Format("Could not open for reading {0}", m_FileName));
      }
    }
    private void CloseFile()
    {
      if (m_File != null)
      {
        m_File.Close();
        m_File = null;
      }
    }
    private void ProcString()
    {
      bool bOpenBkm;
      char[] sep = new char[2];
      sep[0] = '\t';
      sep[1] = ' ';
      Color Rgb = Color.Empty;

      // Expected words are the name ending in O or C, a paragraph-break delta, a position delta,
      // three numbers that are parsed but unused, and a flag bookmark name; fewer than seven words
      // makes the indexing throw.
      string[] words = Str.GetWords(m_String, sep);
      if (words.Length == 0 || string.IsNullOrEmpty(words[0]))
      {
        return;
      }

      if (words[0].EndsWith("O"))
      {
        bOpenBkm = true;
      }
      else if (words[0].EndsWith("C"))
      {
        bOpenBkm = false;
      }
      else
      {
        throw new System.Exception(string.Format("Invalid bookmark name {0} in bookmark file", words[0]));
      }

      string BookmarkName = words[0];

      string Suffix = BookmarkName.Substring(BookmarkName.Length - 1, 1); // Open/Close marker

      // do not really need to initialize ParagBreaks0 because of the following requirements (1) if paragBreaks0 ==0 then must set pos to 0
      // (2) if ParagBreaks0 is > 0 then need to add it to ParagNo 
      // (3) pos +=Pos0 is equivalent to same operations we do with the counters only have a reference to the counter
      short ParagBreaks0 = short.Parse(words[1]);
      int Pos0 = int.Parse(words[2]);

      short.Parse(words[3]);
      short.Parse(words[4]);
      short.Parse(words[5]);
      string FlagBkmName = words[6];

      // A paragraph delta restarts the position count, for example at paragraph 3 position 10 a
      // line with 2 and 5 moves to paragraph 5 position 5, and a following line with 0 and 4 moves
      // to position 9.
      if (ParagBreaks0 != 0)
      {
        m_Pos = 0;
        m_ParagNo += (uint)ParagBreaks0;
      }

      m_Pos += (uint)Pos0;

      int Fc = m_Map.GetPos((int)m_ParagNo, (int)m_Pos);
      // A result of 0 means the map has no position; the counters have already moved, so later
      // lines still line up.
      if (Fc == 0)
      {
        return;
      }

      if (Fc < m_FcPrev)
      {
        return;
      }

      // Updated before the allowed-name check, so a filtered bookmark still raises the floor for
      // later lines.
      m_FcPrev = Fc;
      if (bOpenBkm)
      {
        // Black means no color: disallowed names, "none" and unknown names all give Black, which
        // is passed on as FromArgb(-1) so ProcBkmFileEntry can tell it apart.
        Color c = GetCustomColor(BookmarkName); ;
        if (c == Color.Black)
          Rgb = Color.FromArgb(-1); // All Ones
        else
          Rgb = c;

        m_PrevClr = c;
      }
      else
      {
        bOpenBkm = false;
        Rgb = Color.Empty;
      }

      // Filtering comes after the counter and floor updates so that skipped lines still advance
      // the position.
      if (!ValidateBookmark(BookmarkName))
      {
        return;
      }

      ProcBkmFileEntry(Fc, bOpenBkm, BookmarkName, Suffix, FlagBkmName, Rgb);
    }
    private void ProcBkmFileEntry(int Fc, bool bOpenBkm, string BkmName, string Suffix, string FlagBkmName, Color Rgb)
    {
      // NextRgb is the color in effect before this entry, and ResRgb is the color after it.
      Color CurrRgb = ProcessColor(Fc, false, (m_ColorList.Length > 0));
      Color NextRgb = m_ColorList.Length != 0 ? ((DocColor)m_ColorList.Tail).Rgb : CurrRgb;
      Color ResRgb = NextRgb;

      string actualBkmName = BkmName.Substring(0, BkmName.Length - 1);
      bool bColorImpact = false;

      if (bOpenBkm)
      {
        // Only an open bookmark with a real color changes the color.
        bColorImpact = (Rgb != Color.FromArgb(-1)); // All Ones

        if (bColorImpact)
        {
          ResRgb = Rgb;
        }
      }
      else
      {
        // Searches from the tail for the same bare name through the overloaded string comparison;
        // for example with [A red, B blue], closing A leaves blue as the current color and has no
        // effect, while closing B returns to red.
        for (DocColor Color = (DocColor)m_ColorList.Tail; Color != null; Color = (DocColor)Color.GetPrev())
        {
          if (Color == actualBkmName)
          {
            m_ColorList.Remove(Color);
            ResRgb = m_ColorList.Length != 0 ? ((DocColor)m_ColorList.Tail).Rgb : CurrRgb;
            bColorImpact = (ResRgb != NextRgb);
            break;
          }
        }
      }

      // A flag name not starting with '0' places a flag bookmark around a red flag character at
      // Fc, with the color switched to black first when needed.
      if (bOpenBkm && !string.IsNullOrEmpty(FlagBkmName) && FlagBkmName[0] != '0' && string.Compare(FlagBkmName, "0") != 0)
      {
        ushort FlagChar;

        // The returned value is handed back to the two-argument overload below to close the same
        // bookmark at Fc.
        FlagChar = InsertBookmark(Fc, FlagBkmName, true);

        if (NextRgb != Color.FromArgb(0, 0, 0))
        {
          InsertColor(Fc, Color.FromArgb(0, 0, 0));
        }

        InsertColor(Fc, Color.FromArgb(255, 0, 0));

        InsertFlagChar(Fc);

        InsertBookmark(Fc, FlagChar);

        // Without a color change of its own, the previous color is restored after the flag;
        // otherwise NextRgb becomes red, so the record below keeps red as the color before the
        // bookmark.
        if (!bColorImpact)
        {
          InsertColor(Fc, Color.FromArgb(0, 0, 0));

          if (NextRgb != Color.FromArgb(0, 0, 0))
          {
            InsertColor(Fc, NextRgb);
          }
        }
        else
        {
          NextRgb = Color.FromArgb(255, 0, 0);
        }
      }

      // Records are keyed by the O form, so an open line and its close line match the same entry.
      Suffix = "O";

      BkmName = actualBkmName + Suffix;

      if (bOpenBkm)
      {
        // 11/19/1996: For superscripting '*' on "v. *"
        // For an open bookmark make sure the containing bookmark
        // is set to now contain a nested bookmark.
        // Only look at the bookmark at the tail end, as this is
        // the preceding open one .
        // If they are at the same place just mark both as containing nested bookmarks.
        BKM_INFO info = (BKM_INFO)m_BkmInfoList.Tail;
        // The preceding open bookmark now contains this one, so it is no longer inner.
        if (info != null)
        {
          info.SetContainingNested();
        }

        BKM_INFO newInfo = new BKM_INFO(BkmName, Fc, bColorImpact, NextRgb, ResRgb);

        // Two bookmarks opening at the same position are both marked as containing nested ones.
        if (info != null && info.FcBegin == Fc)
        {
          newInfo.SetContainingNested();
        }
        m_BkmInfoList.AddTail(newInfo);
      }
      else
      {
        // Closes the first open record with this name; if none matches, no bookmark is inserted,
        // but the color handling below still runs.
        for (BKM_INFO info = (BKM_INFO)m_BkmInfoList.Head; info != null; info = (BKM_INFO)info.GetNext())
        {
          if (info == BkmName)
          {
            ushort FcBegin = 0;
            // An inner bookmark is opened with the four-argument overload and later closed by the
            // ID it returns; other bookmarks are opened by name and closed with the C-suffixed
            // name.
            if (info.IsInner)
            {
              FcBegin = InsertBookmark(info.FcBegin, BkmName, true, true);
            }
            else
            {
              Suffix = "C";

              BkmName = actualBkmName + Suffix;

              InsertBookmark(info.FcBegin, info.BookmarkName);
            }

            // Color changes for a bookmark are inserted at its start only when it closes: a reset
            // and then the bookmark's own color, each skipped when it already equals FromArgb(0).
            if (info.IsColorImpact)
            {
              if (info.PreBkmRgb != Color.FromArgb(0))
              {
                InsertColor(info.FcBegin, Color.FromArgb(0));
              }

              if (info.PostBkmRgb != Color.FromArgb(0))
              {
                InsertColor(info.FcBegin, info.PostBkmRgb);
              }
            }

            if (FcBegin != 0)
            {
              InsertBookmark(Fc, FcBegin);
            }
            else
            {
              InsertBookmark(Fc, BkmName);
            }

            // 11/19/1996: For superscripting '*' on "v. *"
            // Make sure the containing bookmark knows it contains a nested bookmark.
            // Only look at the bookmark at the tail end, as this is
            // the preceding open one .
            BKM_INFO preInfo = (BKM_INFO)m_BkmInfoList.Tail;
            // A bookmark that opened earlier and is still open at the tail is marked as containing
            // a nested one.
            if (preInfo != null && preInfo.FcBegin < Fc)
            {
              preInfo.SetContainingNested();
            }

            m_BkmInfoList.Remove(info);
            break;
          }
        }
      }

      if (bColorImpact)
      {
        // An open bookmark pushes its color; a closing one inserts a reset and then the color that
        // is now in effect at Fc.
        if (bOpenBkm)
        {
          DocColor Color = new DocColor(actualBkmName, Rgb);

          m_ColorList.AddTail(Color);
        }
        else
        {
          if (NextRgb != Color.FromArgb(0))
          {
            InsertColor(Fc, Color.FromArgb(0));
          }

          if (ResRgb != Color.FromArgb(0))
          {
            InsertColor(Fc, ResRgb);
          }
        }
      }
    }

    private Color GetCustomColor(string bookmark)
    {
      // Names are looked up without the trailing O or C.
      string bkmName = bookmark.Substring(0, bookmark.Length - 1);
      if (m_allowedBkmNames != null && !m_allowedBkmNames.Contains(bkmName))
      {
        return Color.Black;
      }

      // User preferences are fetched again on every call and the key is kept in _userPrefsKey.
      OldPreferencesXmlStore xmlStore = (OldPreferencesXmlStore)ServiceLocator.Create().LocateService("OldXmlPreferences", null);
      IPreferenceKey productKey = xmlStore.OpenProductKey(PreferenceCategory.User, "dealproof");
      _userPrefsKey = xmlStore.OpenKey(productKey, "userPrefs");
      // The third character of the name picks the location type, so a name shorter than three
      // characters makes Substring throw.
      EnumLocationType locationType = Colors.GetBmLocationType(bookmark.Substring(2, 1)[0]);
      string color = Colors.GetBmColorAsString(locationType, _userPrefsKey);

      return GetBmColor(color);
    }

    /// <summary>
    /// Maps a preference color name to a Color; "none" and any unknown name give Black, which
    /// callers treat as no color, and "light orange" and "orange" both give Orange.
    /// </summary>
    private Color GetBmColor(string sColor)
    {
      Color bmColor = Color.Black;

      switch (sColor)
      {
        case "aqua":
          bmColor = Color.Aqua;
          break;
        case "blue":
          bmColor = Color.Blue;
          break;
        case "brown":
          bmColor = Color.Brown;
          break;
        case "bright green":
          bmColor = Color.FromArgb(0xFF00);
          break;
        case "gray":
          bmColor = Color.Gray;
          break;
        case "green":
          bmColor = Color.Green;
          break;
        case "lavender":
          bmColor = Color.Lavender;
          break;
        case "light orange":
          bmColor = Color.Orange;
          break;
        case "lime":
          bmColor = Color.Lime;
          break;
        case "none":
          bmColor = Color.Black;
          break;
        case "olive green":
          bmColor = Color.DarkOliveGreen;
          break;
        case "orange":
          bmColor = Color.Orange;
          break;
        case "pink":
          bmColor = Color.Pink;
          break;
        case "plum":
          bmColor = Color.Plum;
          break;
        case "purple":
          bmColor = Color.Purple;
          break;
        case "red":
          bmColor = Color.Red;
          break;
        case "rose":
          bmColor = Color.FromArgb(0xCC99FF);
          break;
        case "sea green":
          bmColor = Color.SeaGreen;
          break;
        case "sky blue":
          bmColor = Color.SkyBlue;
          break;
        case "teal":
          bmColor = Color.Teal;
          break;
        default:
          bmColor = Color.Black;
          break;
      }

      return bmColor;
    }

    /// <summary>
    /// Check to see if bookmark should be included, since some bookmarks can be excluded by user.
    /// </summary>
    /// <param name="bkmName"></param>
    /// <returns></returns>
    private bool ValidateBookmark(string bkmName)
    {
      // The final O or C character is removed before the lookup.
      string actualBkmName = bkmName.Substring(0, bkmName.Length - 1);
      if (m_allowedBkmNames != null && !m_allowedBkmNames.Contains(actualBkmName))
      {
        return false;
      }

      return true;
    }

    private void InitData()
    {
      m_ParagNo = 0;
      m_Pos = 0;
      // -1 lets the first mapped position through the backward-position check.
      m_FcPrev = -1;
    }

    /// <summary>
    /// Record of an open bookmark: its start, whether it changes color, and the colors before and
    /// after it. It stays inner until another bookmark opens after it.
    /// </summary>
    private class BKM_INFO : DocCell
    {
      private string m_BkmName;
      private int m_FcBegin;
      private bool m_bInner;
      private bool m_bColorImpact;

      private Color m_PreBkmRgb;
      private Color m_PostBkmRgb;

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

      public bool IsInner
      {
        get
        {
          return m_bInner;
        }
        set
        {
          m_bInner = value;
        }
      }

      public bool IsColorImpact
      {
        get
        {
          return m_bColorImpact;
        }
        set
        {
          m_bColorImpact = value;
        }
      }

      public Color PreBkmRgb
      {
        get
        {
          return m_PreBkmRgb;
        }
        set
        {
          m_PreBkmRgb = value;
        }
      }

      public Color PostBkmRgb
      {
        get
        {
          return m_PostBkmRgb;
        }
        set
        {
          m_PostBkmRgb = value;
        }
      }

      public BKM_INFO(string   BkmName,
                              int      FcBegin,
                              bool     bColorImpact,
                              Color PreBkmRgb,
                              Color PostBkmRgb)
      {
        m_BkmName = BkmName;
        m_FcBegin = FcBegin;
        m_bInner = true;
        m_bColorImpact = bColorImpact;
        m_PreBkmRgb = PreBkmRgb;
        m_PostBkmRgb = PostBkmRgb;
      }
      /// <summary>
      /// Loop tests such as info != null also bind to this overload with a null string; the first
      /// two branches make that behave as a plain null test.
      /// </summary>
      public static bool operator ==(BKM_INFO thisBkm, string bkmName)
      {
        if ((object)thisBkm == null)
        {
          return string.IsNullOrEmpty(bkmName);
        }

        if (string.IsNullOrEmpty(bkmName))
        {
          return (object)thisBkm == null;
        }

        return string.Compare(thisBkm.BookmarkName, bkmName) == 0;
      }
      public static bool operator !=(BKM_INFO thisBkm, string bkmName)
      {
        return !(thisBkm == bkmName);
      }
      public void SetContainingNested()
      {
        m_bInner = false;
      }
    }

    /// <summary>
    /// Color-list entry pairing a bare bookmark name with the color it set; its operators match by
    /// that name the same way BKM_INFO does.
    /// </summary>
    private class DocColor : DocCell
    {
      private string m_BkmName;
      private Color m_Rgb;

      public DocColor(string BkmName, Color Rgb)
      {
        m_BkmName = BkmName;
        m_Rgb = Rgb;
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

      public Color Rgb
      {
        get
        {
          return m_Rgb;
        }
        set
        {
          m_Rgb = value;
        }
      }
      public static bool operator ==(DocColor thisDocColor, string bkmName)
      {
        if ((object)thisDocColor == null)
        {
          return string.IsNullOrEmpty(bkmName);
        }

        if (string.IsNullOrEmpty(bkmName))
        {
          return (object)thisDocColor == null;
        }

        return string.Compare(thisDocColor.BookmarkName, bkmName) == 0;
      }
      public static bool operator !=(DocColor thisDocColor, string bkmName)
      {
        return !(thisDocColor == bkmName);
      }
    }
  }
}
