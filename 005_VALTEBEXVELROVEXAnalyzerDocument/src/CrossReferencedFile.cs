/*
 * Represents a file referred to from the analysed document, named by the text that appears in the
 * referring file, which also serves as the element's text. Its path lives in a ReferencedFileInfo
 * when one is held and in a local field otherwise. It carries its own definition and section
 * lists, which start empty.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.SgmFormatter;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
  public class CrossReferencedFile : Element
  {
    /// <summary>
    /// Every constructor creates these two lists empty, including the copy constructor, and being
    /// readonly they are never replaced.
    /// </summary>
    private readonly DefinitionList m_alienDefinitionList;
    private readonly SourceElementList m_alienSectionList;
    /// <summary>
    /// When non-null, this object holds the file path, and FilePath neither reads nor writes
    /// m_filePath.
    /// </summary>
    private readonly ReferencedFileInfo m_fileInfo;
    private string m_filePath;
    private readonly int m_numberAttached;
    private readonly int m_numberReferred;
    private readonly bool m_toAnalyze;
    private bool isAttachmentFile;
    /// <summary>
    /// The file name of the referenced file as it appears in the referring file (the Attached file). 
    /// </summary>
    private string m_docName;

    public string DocumentName
    {
      get { return m_docName; }
      set { m_docName = value; }
    }
    

    public string FilePath
    {
      // Without file info the path is kept in this object and reads as an empty string if unset, never null.
      get { return m_fileInfo == null ? (m_filePath ?? string.Empty) : m_fileInfo.FilePath; }
      // Writes go to the same place reads come from, so while there is no file info a set value
      // lives only in m_filePath.
      set
      {
        if (m_fileInfo == null)
          m_filePath = value;
        else
          m_fileInfo.FilePath = value;
      }
    }
    
    public DefinitionList AlienDefinitionList
    {
      get
      {
        return m_alienDefinitionList;
      }
    }

    public SourceElementList AlienSectionList
    {
      get
      {
        return m_alienSectionList;
      }
    }

    public CrossReferencedFile()
      : this(string.Empty)
    { }

    /// <summary>
    /// A new entry starts as referred to once and attached zero times. It is not marked for
    /// analysis, is not an attachment file and has no file info.
    /// </summary>
    public CrossReferencedFile(string sDocName)
    {
      m_alienDefinitionList = new DefinitionList();
      m_alienSectionList = new SourceElementList();
      m_docName = sDocName;
      m_toAnalyze = false;
      m_numberReferred = 1;
      m_numberAttached = 0;
      m_fileInfo = null;
      isAttachmentFile = false;
    }

    /// <summary>
    /// Takes the name, counters, flags and path from source, but gives the copy new empty
    /// definition and section lists instead of the source's entries.
    /// </summary>
    public CrossReferencedFile(CrossReferencedFile source)
    {
      m_alienDefinitionList = new DefinitionList();
      m_alienSectionList = new SourceElementList();
      m_docName = source.m_docName;
      m_toAnalyze = source.m_toAnalyze;
      m_numberReferred = source.m_numberReferred;
      m_numberAttached = source.m_numberAttached;
      m_filePath = source.m_filePath;
      // The file info is rebuilt from the source's through the ReferencedFileInfo constructor
      // rather than shared by reference; a null one stays null.
      m_fileInfo = source.m_fileInfo == null ? null : new ReferencedFileInfo(source.m_fileInfo);
      isAttachmentFile = source.isAttachmentFile;
    }

    /// <summary>
    /// The element text is the document name as given, which is an empty string after the
    /// parameterless constructor.
    /// </summary>
    public override void GetElementText(out string s)
    {
      s = m_docName;
    }

    public void SetUniqueShortFileName(string sUniqueShortFileName)
    {
    }

    public void SetFileInfo(ReferencedFileInfo pFileInfo)
    {
    }

    public ReferencedFileInfo GetFileInfo()
    {
      return null;
    }

    public bool HasDMSInfo()
    {
      return false;
    }

    public string GetShortFilePath()
    {
      return null;
    }

    public string GetShortenedFileName()
    {
      return null;
    }

    public string GetUniqueShortFileName()
    {
      return null;
    }

    public string GetToAnalyzeText()
    {
      return null;
    }

    public bool IsToAnalyze()
    {
      return false;
    }

    public void ToggleToAnalyze()
    {
    }

    public void SetToAnalyze(bool bYes)
    {
    }

    public int GetNumberReferred()
    {
      return 0;
    }

    public void SetNumberReferred(int nNumberReferred)
    {
    }

    public int IncNumberReferred()
    {
      return 0;
    }

    public void AddDefinition(Definition DefinitionObj)
    {
    }

    public void AddSection(SourceElement Section)
    {
    }

    public Definition FindDefinition(string text)
    {
      return null;
    }

    public SourceElement FindSection(string text)
    {
      return null;
    }

    public bool IsAnalyzed()
    {
      return false;
    }

    public void SetAnalyzed(bool bAnalyzed)
    {
    }

    public bool IsAttachmentFile()
    {
      return false;
    }

    public void SetAttachmentFile()
    {
      SetAttachmentFile(true);
    }

    /// <summary>
    /// Sets the isAttachmentFile flag; the parameterless overload sets it to true.
    /// </summary>
    public void SetAttachmentFile(bool bIsAttach)
    {
      isAttachmentFile = bIsAttach;
    }

  }
}
