/*
 * Holds the path of a referenced file and declares virtual accessors for DMS fields that
 * subclasses override. In this base class the DMS getters return m_empty, the two short-name
 * getters return an empty literal, GetSpaces returns m_spaces, every setter leaves the object
 * unchanged and HasDMSInfo reports false. Subclasses assign m_filePath directly from their own
 * constructors.
 */
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class ReferencedFileInfo : AnalyzerObject
	{
		#region Attributes
	    protected string m_filePath;
	    #endregion Attributes

	    #region Properties
	    public string FilePath
	    {
	        get { return m_filePath; }
	        set { m_filePath = value; }
	    }

	    /// <summary>
	    /// Both fields are set only by the parameterless constructor, which every subclass
	    /// constructor here runs implicitly. An instance built with the copy constructor below
	    /// keeps them null, so its DMS getters and GetSpaces return null instead of "" and two
	    /// spaces.
	    /// </summary>
	    protected string m_empty;
	    protected string m_spaces;
	    #endregion Properties

	    #region Constructors
	    public ReferencedFileInfo()
	    {
	        m_empty = string.Empty;
	        m_spaces = "  ";
	    }

	    public ReferencedFileInfo(ReferencedFileInfo source)
	    {
	        m_filePath = source.m_filePath;
	    }
	    #endregion Constructors

	    #region Methods
	    public virtual string GetShortFilePath()
	    {
	        return "";
	    }

	    public virtual string GetShortenedFileName()
	    {
	        return "";
	    }

	    public virtual string GetDmsName()
	    {
	        return m_empty;
	    }

	    public virtual string GetLibName()
	    {
	        return m_empty;
	    }

	    public virtual string GetDocNumber()
	    {
	        return m_empty;
	    }

	    public virtual string GetDocName()
	    {
	        return m_empty;
	    }

	    public virtual string GetDocVersion()
	    {
	        return m_empty;
	    }

	    public virtual string GetSubDirName()
	    {
	        return m_empty;
	    }

	    public virtual string GetSpaces()
	    {
	        return m_spaces;
	    }

	    public virtual void SetDmsName(string sDmsName)
	    {
	        
	    }

	    public virtual void SetLibName(string sLibName)
	    {
	        
	    }

	    public virtual void SetSubDirName(string sSubDirName)
	    {
	        
	    }

	    public virtual void SetDocNumber(string sDocNumber)
	    {
	        
	    }

	    public virtual void SetDocNumber(long nDocNumber)
	    {
	        
	    }

	    public virtual void SetDocName(string sDocName)
	    {
	        
	    }

	    public virtual void SetDocVersion(string sDocVersion)
	    {
	        
	    }
	
	    public virtual bool HasDMSInfo()
	    {
	        return false;
	    }
	    #endregion Methods
	}
}
