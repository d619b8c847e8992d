/*
 * Overrides every DMS accessor of ReferencedFileInfo. Each getter, including the added
 * GetFilePath, returns null rather than the base class's empty string. Each setter and SetFilePath
 * leave the object unchanged, and HasDMSInfo reports false, so code reading these fields through a
 * ReferencedFileInfo must handle null.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class ReffedDMSInfo : ReferencedFileInfo
	{
	    #region Constructors
	    /// <summary>
	    /// Every constructor here runs the parameterless base constructor, so the inherited
	    /// GetSpaces, which this class does not override, still returns two spaces.
	    /// </summary>
	    public ReffedDMSInfo()
	    {
	    }

	    /// <summary>
	    /// The document number arrives as a long, matching the long overload of SetDocNumber, while
	    /// GetDocNumber returns a string.
	    /// </summary>
	    public ReffedDMSInfo(string sDmsName, string sLibName, long sDocNumber, 
	        string sDocVersion, string sDocName, string sSubDirName)
	    {
	    }

	    public ReffedDMSInfo(string sKey)
	    {
	    }

	    public ReffedDMSInfo(ReffedDMSInfo source)
	    {
	    }
	    #endregion Constructors

	    #region Methods
	    /// <summary>
	    /// A new virtual, not an override; the base class's path stays reachable through the
	    /// inherited FilePath property.
	    /// </summary>
	    public virtual string GetFilePath()
	    {
	        return null;
	    }

	    public override string GetShortFilePath()
        {
            return null;
        }
    
        public override string GetShortenedFileName()
        {
            return null;
        }
    
        public override string GetDmsName()
        {
            return null;
        }
    
        public override string GetLibName()
        {
            return null;
        }
    
        public override string GetSubDirName()
        {
            return null;
        }
    
        public override string GetDocNumber()
        {
            return null;
        }
    
        public override string GetDocName()
        {
            return null;
        }
    
        public override string GetDocVersion()
        {
            return null;
        }
    
        public override void SetDmsName(string sDmsName)
        {
            
        }
    
        public override void SetLibName(string sLibName)
        {
            
        }
    
        public override void SetSubDirName(string sSubDirName)
        {
            
        }
    
        public override void SetDocNumber(string sDocNumber)
        {
            
        }
    
        public override void SetDocNumber(long nDocNumber)
        {
            
        }
    
        public override void SetDocName(string sDocName)
        {
            
        }
    
        public override void SetDocVersion(string sDocVersion)
        {
            
        }
	
	    public virtual void SetFilePath(string sPath)
	    {
	        
	    }

	    public override bool HasDMSInfo()
	    {
	        return false;
	    }
	    #endregion Methods
	}
}
