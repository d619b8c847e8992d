/*
 * Loads the application's settings once, in the constructor, from the appSettings block and from
 * the custom dealproofConfigSection section, and exposes them as properties of which only
 * UsageCounterServiceURL has a setter. The constructor runs its loaders in a fixed order, booleans
 * first, because GetStrings tests IsCitrixEnvironment to decide whether to move the data, report
 * and temp folders under the user's local application data folder. Text flags count as true when
 * their first character is y, Y, t or T. Any exception while loading is logged and rethrown, so
 * the caller never receives a partly filled instance. The type is COM-visible and derives from
 * MarshalByRefObject, so another AppDomain can hold a reference to one instance instead of a copy.
 */
using System;
namespace Minerex.West.Dealproof.Config;
using System.Runtime.InteropServices;
using System.Text;
using System.Configuration;
using System.Collections;
using Minerex.West.FileConverter.Configuration;

[ComVisible(true)]
public class ConfigParams : MarshalByRefObject
{
    const int SM_REMOTESESSION = 0x1000;

    /// <summary>
    /// SHGetSpecialFolderLocation and SHGetPathFromIDList together turn a shell folder code into a
    /// file system path; the item ID list passed between them is shell-allocated and has to be
    /// released with CoTaskMemFree.
    /// </summary>
    [DllImport("Shell32.DLL")]
    private static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int iFolder, out IntPtr pidl);
    
    [DllImport("Ole32.dll")]
    private static extern void CoTaskMemFree(IntPtr ptr);
    
    [DllImport("Shell32.dll")]
    private static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder sbPath);

    /// <summary>
    /// Names of the configured colors as plain strings, in the order the section's collection holds
    /// them; the AvailableColors property returns this list, not the typed collection.
    /// </summary>
    private ArrayList _availableColors;
    private AvailableColors _availableColors2;
    private bool _bDealproofHideAccelusOption;
    private bool _bHideBriefingsTermsPane;
    private bool _bHideMarketsAgreementsPane;
    private bool _bIsCitrixEnvironment;
    private bool _checkRunTimePermission;
    private int _iAnalysisStageDone;
    private int _iFfcLogLevel;
    private int _iFfcMsWordRetryDelay;
    private int _iProgressUpdateInterval;
    private int _iUsageCounterInterval;
    private int _iUsageCounterRequestTimeout;
    private SuppressedFfcTags _suppressedFfcTags;

    private readonly string _sFolderPathInstall = String.Empty;
    private string dealproofBiud = String.Empty;
    private string dealproofDtTable = String.Empty;
    private string dealproofRegion = String.Empty;
    private string enforceDoNotFlagListOnReports = String.Empty;
    private readonly FfcConfiguration m_FfcConfig = new FfcConfiguration();
    private string rememberReports = String.Empty;
    private string removeMarkupApplyToAll = String.Empty;
    private string removeMarkupClean = String.Empty;
    private string removeMarkupDontAskUser = String.Empty;
    private string showRefDocs = String.Empty;
    /// <summary>
    /// Each true initializer from here down is overwritten in the constructor; for keys read
    /// through GetBooleanConfigValue a missing key gives false, so the initializer never acts as a
    /// default.
    /// </summary>
    private bool _bDocumentAnalyzerHideAccelusOption = true;
    private bool _bHyperlinkFlagDefinedTerm = true;
    private bool _bHyperlinkFlagNonConformingPhrase = true;
    private bool _bHyperlinkFlagNumeration = true;
    private bool _bHyperlinkFlagOpenIssue = true;
    private bool _bHyperlinkFlagPunctuation = true;
    private bool _bHyperlinkOutlineSection = true;
    private bool _bHyperlinkRefCase = true;
    private bool _bHyperlinkRefConformingPhrase = true;
    private bool _bHyperlinkRefDefinedTerm = true;
    private bool _bHyperlinkRefDefinition = true;
    private bool _bHyperlinkRefDoc = true;
    private bool _bHyperlinkRefLaw = true;
    private bool _bHyperlinkRefSecondary = true;
    private bool _bHyperlinkRefSection = true;
    private bool _bHyperlinkUseHyperlinks = true;
    private bool _bSaveIntermediateFiles = true;
    private bool _bSaveTimeStamps = true;
    private bool _bUsageCounterOn = true;
    private bool _bUserPrefDisableCheckBox = true;
    private bool _aeDebugBreakStatements;
    /// <summary>
    /// The 6 is overwritten by GetIntValues; a missing log4netLogLevel key converts to 0, not 6.
    /// </summary>
    private int _log4netLogLevel = 6;
    private string _sColorConformingPhrase = String.Empty;
    private string _sColorDefinedTerm = String.Empty;
    private string _sColorDefinition = String.Empty;
    private string _sColorNonConformingPhrase = String.Empty;
    private string _sColorOpenIssue = String.Empty;
    private string _sColorRefCase = String.Empty;
    private string _sColorRefDoc = String.Empty;
    private string _sColorRefLaw = String.Empty;
    private string _sColorRefSecondary = String.Empty;
    private string _sColorRefSection = String.Empty;
    private string _sColorSection = String.Empty;
    private string _sDealproofDevHelpUrl = String.Empty;
    private string _sDealproofExeVersion = String.Empty;
    private string _sDealproofProdHelpUrl = String.Empty;
    private string _sDealproofQaHelpUrl = String.Empty;
    private string _sDocumentAnalyzerDevHelpUrl = String.Empty;
    private string _sDocumentAnalyzerProdHelpUrl = String.Empty;
    private string _sDocumentAnalyzerQaHelpUrl = String.Empty;
    private string _sFederatedIdentityServiceURL = String.Empty;
    private string _sFolderPathBin = String.Empty;
    /// <summary>
    /// The Orig fields keep each folder path exactly as configured; GetStrings copies them before
    /// AdjustPathsForCitrix can rewrite the working paths.
    /// </summary>
    private string _sFolderPathData = String.Empty;
    private string _sFolderPathDataOrig = String.Empty;
    private string _sFolderPathReport = String.Empty;
    private string _sFolderPathReportOrig = String.Empty;
    private string _sFolderPathTmp = String.Empty;
    private string _sFolderPathTmpOrig = String.Empty;
    private string _sHelpFileURL = String.Empty;
    private string _sRelativePathTmp = String.Empty;
    private string _sSignificantWordsAfterOpenIssue = String.Empty;
    private string _sSignificantWordsAfterPhrase = String.Empty;
    private string _sSignificantWordsBeforeOpenIssue = String.Empty;
    private string _sSignificantWordsBeforePhrase = String.Empty;
    private string _sMinerexCommonApplicationPath = String.Empty;
    private string _sMinerexFolderPathInstall = String.Empty;
    private string _sUsageCounterId = String.Empty;
    private string _sUsageCounterServiceURL = String.Empty;
    private bool _useDotNetAnalyzerEngine = true;

    /// <summary>
    /// Every loader copies values into fields, so the properties keep what the configuration held
    /// when this instance was built.
    /// </summary>
    public ConfigParams()
	{
		try
		{
			GetBooleanValues();
			GetStrings();
			// GetAvailableColors and GetSuppressedFfcTags both need the dealproofConfigSection
			// section to be declared; without it the constructor fails.
			GetAvailableColors();
			GetDefaultColors();
			GetDefaultHyperlinks();
			GetDefaultElementExpansionValues();
			GetIntValues();
			GetSuppressedFfcTags();
		}
		catch (Exception ex)
		{
			// The bare throw rethrows the same exception with its stack trace after logging, so
			// the caller sees where loading failed, for example a FormatException from
			// GetIntValues for a non-numeric interval.
			Utilities.DpUtil.LogException(ex);
			throw;
		}
	}

    public bool AEDebugBreakStatements => _aeDebugBreakStatements;

    public int AnalysisStageDone => _iAnalysisStageDone;

    /// <summary>
    /// Read from the static FfcConfiguration member on each get rather than from appSettings, so it
    /// is not fixed at construction.
    /// </summary>
    public bool AnalyzeFootnotes => FfcConfiguration.AnalyzeFootnotes;

    /// <summary>
    /// Returns the list itself, so a caller that adds or removes entries changes what every other
    /// holder of this instance sees.
    /// </summary>
    public ArrayList AvailableColors => _availableColors;

    public string ColorConformingPhrase => _sColorConformingPhrase;

    public string ColorDefinedTerm => _sColorDefinedTerm;

    public string ColorDefinition => _sColorDefinition;

    public string ColorNonConformingPhrase => _sColorNonConformingPhrase;

    public string ColorOpenIssue => _sColorOpenIssue;

    public string ColorRefCase => _sColorRefCase;

    public string ColorRefDoc => _sColorRefDoc;

    public string ColorRefLaw => _sColorRefLaw;

    public string ColorRefSecondary => _sColorRefSecondary;

    public string ColorRefSection => _sColorRefSection;

    public string ColorSection => _sColorSection;

    public string DealproofBiud => dealproofBiud;

    public string DealproofDevHelpUrl => _sDealproofDevHelpUrl;

    public string DealproofDtTable => dealproofDtTable;

    public string DealproofExeVersion => _sDealproofExeVersion;

    public bool DealproofHideAccelusOption => _bDealproofHideAccelusOption;

    public string DealproofProdHelpUrl => _sDealproofProdHelpUrl;

    public string DealproofQaHelpUrl => _sDealproofQaHelpUrl;

    public string DealproofRegion => dealproofRegion;

    public string DocumentAnalyzerDevHelpUrl => _sDocumentAnalyzerDevHelpUrl;

    public bool DocumentAnalyzerHideAccelusOption => _bDocumentAnalyzerHideAccelusOption;

    public string DocumentAnalyzerProdHelpUrl => _sDocumentAnalyzerProdHelpUrl;

    public string DocumentAnalyzerQaHelpUrl => _sDocumentAnalyzerQaHelpUrl;

    public string EnforceDoNotFlagListOnReports => enforceDoNotFlagListOnReports;

    public string FederatedIdentityServiceURL => _sFederatedIdentityServiceURL;

    public int FfcLogLevel => _iFfcLogLevel;

    public int FfcMsWordRetryDelay => _iFfcMsWordRetryDelay;

    public string FolderPathBin => _sFolderPathBin;

    public string FolderPathData => _sFolderPathData;

    public string FolderPathDataOrig => _sFolderPathDataOrig;

    public string FolderPathInstall => _sFolderPathInstall;

    public string FolderPathReport => _sFolderPathReport;

    public string FolderPathReportOrig => _sFolderPathReportOrig;

    public string FolderPathTmp => _sFolderPathTmp;

    public string FolderPathTmpOrig => _sFolderPathTmpOrig;

    public string HelpFileURL => _sHelpFileURL;

    public bool HideBriefingsTermsPane => _bHideBriefingsTermsPane;

    public bool HideMarketsAgreementsPane => _bHideMarketsAgreementsPane;

    public bool HyperlinkFlagDefinedTerm => _bHyperlinkFlagDefinedTerm;

    public bool HyperlinkFlagNonConformingPhrase => _bHyperlinkFlagNonConformingPhrase;

    public bool HyperlinkFlagNumeration => _bHyperlinkFlagNumeration;

    public bool HyperlinkFlagOpenIssue => _bHyperlinkFlagOpenIssue;

    public bool HyperlinkFlagPunctuation => _bHyperlinkFlagPunctuation;

    public bool HyperlinkOutlineSection => _bHyperlinkOutlineSection;

    public bool HyperlinkRefCase => _bHyperlinkRefCase;

    public bool HyperlinkRefConformingPhrase => _bHyperlinkRefConformingPhrase;

    public bool HyperlinkRefDefinedTerm => _bHyperlinkRefDefinedTerm;

    public bool HyperlinkRefDefinition => _bHyperlinkRefDefinition;

    public bool HyperlinkRefDoc => _bHyperlinkRefDoc;

    public bool HyperlinkRefLaw => _bHyperlinkRefLaw;

    public bool HyperlinkRefSecondary => _bHyperlinkRefSecondary;

    public bool HyperlinkRefSection => _bHyperlinkRefSection;

    public bool HyperlinkUseHyperlinks => _bHyperlinkUseHyperlinks;

    public bool IsCitrixEnvironment => _bIsCitrixEnvironment;

    public int Log4netLogLevel => _log4netLogLevel;

    public int ProgressUpdateInterval => _iProgressUpdateInterval;

    public string RelativePathTmp => _sRelativePathTmp;

    public string RememberReports => rememberReports;

    public string RemoveMarkupApplyToAll => removeMarkupApplyToAll;

    public string RemoveMarkupClean => removeMarkupClean;

    public string RemoveMarkupDontAskUser => removeMarkupDontAskUser;

    public bool SaveIntermediateFiles => _bSaveIntermediateFiles;

    public bool SaveTimeStamps => _bSaveTimeStamps;

    public string ShowRefDocs => showRefDocs;

    public string SignificantWordsAfterOpenIssue => _sSignificantWordsAfterOpenIssue;

    public string SignificantWordsAfterPhrase => _sSignificantWordsAfterPhrase;

    public string SignificantWordsBeforeOpenIssue => _sSignificantWordsBeforeOpenIssue;

    public string SignificantWordsBeforePhrase => _sSignificantWordsBeforePhrase;

    public SuppressedFfcTags SuppressedFfcTags => m_FfcConfig.SuppressedFfcTags;

    public string MinerexCommonApplicationPath => _sMinerexCommonApplicationPath;

    public string MinerexFolderPathInstall => _sMinerexFolderPathInstall;

    public string UsageCounterId => _sUsageCounterId;

    public int UsageCounterInterval => _iUsageCounterInterval;

    public bool UsageCounterOn => _bUsageCounterOn;

    public int UsageCounterRequestTimeout => _iUsageCounterRequestTimeout;

    /// <summary>
    /// The only settable property: a caller may replace the URL read from the
    /// usageCounterServiceURL key after construction.
    /// </summary>
    public string UsageCounterServiceURL
    {
        get => _sUsageCounterServiceURL;
        set => _sUsageCounterServiceURL = value;
    }

    public bool UseDotNetAnalyzerEngine => _useDotNetAnalyzerEngine;

    public bool UserPrefDisableCheckBox => _bUserPrefDisableCheckBox;

    public bool checkRunTimePermission => _checkRunTimePermission;

    /// <summary>
    /// Keeps only the last segment of each of the temp, report and data paths and re-roots it under
    /// the local application data folder plus Dealproof. Example: a data path of
    /// C:\Apps\Dealproof\Data keeps Data and becomes the local application data folder followed by
    /// \Dealproof\Data. A path with no backslash is kept whole, because LastIndexOf gives -1 and
    /// the substring starts at 0; a path ending in a backslash keeps an empty segment.
    /// </summary>
    private void AdjustPathsForCitrix()
    {
        IntPtr pidl = IntPtr.Zero;
        string specialFolderString = string.Empty;
        // The buffer is larger than the MAX_PATH characters SHGetPathFromIDList writes.
        var specialFolder = new StringBuilder(1024);
        // The cast works because the numeric values of Environment.SpecialFolder are the shell's
        // CSIDL codes, so this asks for the per-user, non-roaming application data folder.
        SHGetSpecialFolderLocation(IntPtr.Zero, (int)Environment.SpecialFolder.LocalApplicationData, out pidl);
        
        // If the ID list cannot be turned into a path, specialFolderString stays empty and the
        // rewritten paths start with \Dealproof\, which Windows roots at the current drive.
        if (SHGetPathFromIDList(pidl, specialFolder))
            specialFolderString = specialFolder.ToString();

        // Freed whether or not the path lookup succeeded, so each instance built on Citrix
        // releases the shell memory it asked for.
        CoTaskMemFree(pidl);

        // On Citrix all three folder keys must be set; a null path has no LastIndexOf to call, and
        // the exception reaches the constructor's handler.
        string tmpFolderStr = _sFolderPathTmp.Substring((_sFolderPathTmp.LastIndexOf("\\")) + 1);
        _sFolderPathTmp = specialFolderString + "\\Dealproof\\" + tmpFolderStr;

        string rptFolderStr = _sFolderPathReport.Substring((_sFolderPathReport.LastIndexOf("\\")) + 1);
        _sFolderPathReport = specialFolderString + "\\Dealproof\\" + rptFolderStr;

        string dataFolderStr = _sFolderPathData.Substring((_sFolderPathData.LastIndexOf("\\")) + 1);
        _sFolderPathData = specialFolderString + "\\Dealproof\\" + dataFolderStr;
    }

    /// <summary>
    /// Copies names by index, so the list keeps the collection's order; a section registered with
    /// another handler type fails the cast and throws.
    /// </summary>
    private void GetAvailableColors()
    {
        var DPCfgSect = (DealproofConfigSection) ConfigurationManager.GetSection("dealproofConfigSection");
        _availableColors2 = DPCfgSect.AvailableColors;
        _availableColors = new ArrayList();
        
        for (int i = 0; i < DPCfgSect.AvailableColors.Count; ++i)
            _availableColors.Add(DPCfgSect.AvailableColors[i].Name);
    }

    /// <summary>
    /// A missing key gives false. A present value is judged on its first character only: Yes, true
    /// and T give true, while no, false, 1 or a value with a leading space give false. A present
    /// but empty value has no first character, so the indexing throws.
    /// </summary>
    private bool GetBooleanConfigValue(string configname)
    {
        string l_STmp0 = "f";
        var l_stemp = false;
        l_STmp0 = ConfigurationManager.AppSettings[configname];
        
        if (l_STmp0 != null)
        {
            if (l_STmp0[0] == 'y' || l_STmp0[0] == 'Y' || l_STmp0[0] == 't' || l_STmp0[0] == 'T')
                l_stemp = true;
            else
                l_stemp = false;
        }

        return l_stemp;
    }

    /// <summary>
    /// Every key here goes through GetBooleanConfigValue, so each of these nine flags is false
    /// whenever its key is absent from appSettings.
    /// </summary>
    private void GetBooleanValues()
    {
        _bSaveIntermediateFiles = GetBooleanConfigValue("SaveIntermediateFiles");
        _bSaveTimeStamps = GetBooleanConfigValue("SaveTimeStamps");
        _bIsCitrixEnvironment = GetBooleanConfigValue("isCitrixEnvironment");
        _useDotNetAnalyzerEngine = GetBooleanConfigValue("useDotNetAnalyzerEngine");
        _aeDebugBreakStatements = GetBooleanConfigValue("aeDebugBreakStatements");
        _checkRunTimePermission = GetBooleanConfigValue("checkRunTimePermission");
        _bUsageCounterOn = GetBooleanConfigValue("usageCounterOn");
        _bDealproofHideAccelusOption = GetBooleanConfigValue("dealproofHideAccelusOption");
        _bDocumentAnalyzerHideAccelusOption = GetBooleanConfigValue("documentAnalyzerHideAccelusOption");
    }

    /// <summary>
    /// Colors are stored as raw strings with no parsing; a missing key stores null in place of the
    /// String.Empty initializer. The three interface flags below go through getProperty, whose
    /// default fills in for a missing or empty key, so each value always has a first character to
    /// test.
    /// </summary>
    private void GetDefaultColors()
    {
        _sColorConformingPhrase = ConfigurationManager.AppSettings["colorConformingPhrase"];
        _sColorDefinedTerm = ConfigurationManager.AppSettings["colorDefinedTerm"];
        _sColorDefinition = ConfigurationManager.AppSettings["colorDefinition"];
        _sColorOpenIssue = ConfigurationManager.AppSettings["colorOpenIssue"];
        _sColorNonConformingPhrase = ConfigurationManager.AppSettings["colorNonConformingPhrase"];
        _sColorRefCase = ConfigurationManager.AppSettings["colorRefCase"];
        _sColorRefDoc = ConfigurationManager.AppSettings["colorRefDoc"];
        _sColorRefLaw = ConfigurationManager.AppSettings["colorRefLaw"];
        _sColorRefSection = ConfigurationManager.AppSettings["colorRefSection"];
        _sColorRefSecondary = ConfigurationManager.AppSettings["colorRefSecondary"];
        _sColorSection = ConfigurationManager.AppSettings["colorSection"];

        // Unlike GetBooleanConfigValue, an absent or empty userPrefDisableCheckBox key yields
        // true, through the default "true".
        string disableCheckBox = getProperty("userPrefDisableCheckBox", "true");

        if (disableCheckBox != null)
        {
            if (disableCheckBox[0] == 'y' || disableCheckBox[0] == 'Y' || disableCheckBox[0] == 't' || disableCheckBox[0] == 'T')
                _bUserPrefDisableCheckBox = true;
            else
                _bUserPrefDisableCheckBox = false;
        }

        // An absent or empty hideBriefingsTermsPane key falls back to "false", whose first
        // character f gives false.
        string hideInterface = getProperty("hideBriefingsTermsPane", "false");

        if (hideInterface != null)
        {
            if ((hideInterface[0] == 'y') || (hideInterface[0] == 'Y') ||
                (hideInterface[0] == 't') || (hideInterface[0] == 'T'))
                _bHideBriefingsTermsPane = true;
            else
                _bHideBriefingsTermsPane = false;
        }

        // The same variable is reused for the second pane, under the same rule and default.
        hideInterface = getProperty("hideMarketsAgreementsPane", "false");

        if (hideInterface != null)
        {
            if ((hideInterface[0] == 'y') || (hideInterface[0] == 'Y') ||
                (hideInterface[0] == 't') || (hideInterface[0] == 'T'))
                _bHideMarketsAgreementsPane = true;
            else
                _bHideMarketsAgreementsPane = false;
        }
    }

    /// <summary>
    /// Stored as raw strings; a missing key leaves the field null.
    /// </summary>
    private void GetDefaultElementExpansionValues()
    {
        _sSignificantWordsBeforeOpenIssue = ConfigurationManager.AppSettings["significantWordsBeforeOpenIssue"];
        _sSignificantWordsAfterOpenIssue = ConfigurationManager.AppSettings["significantWordsAfterOpenIssue"];
        _sSignificantWordsBeforePhrase = ConfigurationManager.AppSettings["significantWordsBeforePhrase"];
        _sSignificantWordsAfterPhrase = ConfigurationManager.AppSettings["significantWordsAfterPhrase"];
    }

    /// <summary>
    /// Every key read here must be present and non-empty, because its first character is indexed
    /// with no null or length check; a missing key throws and the constructor logs and rethrows. A
    /// value counts as true when it starts with y, Y, t or T, so yes gives true and false or 0 give
    /// false.
    /// </summary>
    private void GetDefaultHyperlinks()
    {
        var l_sTemp = ConfigurationManager.AppSettings["hyperlinkUseHyperlinks"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkFlagDefinedTerm = true;
        else
            _bHyperlinkFlagDefinedTerm = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkFlagDefinedTerm"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkFlagDefinedTerm = true;
        else
            _bHyperlinkFlagDefinedTerm = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkFlagNonConformingPhrase"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkFlagNonConformingPhrase = true;
        else
            _bHyperlinkFlagNonConformingPhrase = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkFlagNumeration"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkFlagNumeration = true;
        else
            _bHyperlinkFlagNumeration = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkFlagOpenIssue"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkFlagOpenIssue = true;
        else
            _bHyperlinkFlagOpenIssue = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkFlagPunctuation"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkFlagPunctuation = true;
        else
            _bHyperlinkFlagPunctuation = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkOutlineSection"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkOutlineSection = true;
        else
            _bHyperlinkOutlineSection = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkRefConformingPhrase"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkRefConformingPhrase = true;
        else
            _bHyperlinkRefConformingPhrase = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkRefDefinedTerm"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkRefDefinedTerm = true;
        else
            _bHyperlinkRefDefinedTerm = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkRefDefinition"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkRefDefinition = true;
        else
            _bHyperlinkRefDefinition = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkRefDoc"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkRefDoc = true;
        else
            _bHyperlinkRefDoc = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkRefCase"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkRefCase = true;
        else
            _bHyperlinkRefCase = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkRefLaw"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkRefLaw = true;
        else
            _bHyperlinkRefLaw = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkRefSecondary"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkRefSecondary = true;
        else
            _bHyperlinkRefSecondary = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkRefSection"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkRefSection = true;
        else
            _bHyperlinkRefSection = false;

        l_sTemp = ConfigurationManager.AppSettings["hyperlinkUseHyperlinks"];

        if (l_sTemp[0] == 'y' || l_sTemp[0] == 'Y' || l_sTemp[0] == 't' || l_sTemp[0] == 'T')
            _bHyperlinkUseHyperlinks = true;
        else
            _bHyperlinkUseHyperlinks = false;
    }

    /// <summary>
    /// Convert.ToInt32 returns 0 for a null string, so an absent interval, timeout or level becomes
    /// 0; a value that is not a whole number, such as 1.5 or ten, throws FormatException, and one
    /// beyond the int range throws OverflowException.
    /// </summary>
    private void GetIntValues()
    {
        _iProgressUpdateInterval = Convert.ToInt32(ConfigurationManager.AppSettings["progressUpdateInterval"]);
        _iUsageCounterInterval = Convert.ToInt32(ConfigurationManager.AppSettings["usageCounterInterval"]);
        _iUsageCounterRequestTimeout = Convert.ToInt32(ConfigurationManager.AppSettings["usageCounterRequestTimeout"]);
        _iAnalysisStageDone = Convert.ToInt32(ConfigurationManager.AppSettings["analysisStageDone"]);
        _iFfcMsWordRetryDelay = Convert.ToInt32(ConfigurationManager.AppSettings["ffcMsWordRetryDelay"]);
        _iFfcLogLevel = Convert.ToInt32(ConfigurationManager.AppSettings["ffcLogLevel"]);
        _log4netLogLevel = Convert.ToInt32(ConfigurationManager.AppSettings["log4netLogLevel"]);
    }

    /// <summary>
    /// Folder paths, help and service URLs and identifiers are read as raw strings, where a missing
    /// key gives null; the options after them go through getProperty, where a missing or empty key
    /// gives the stated default.
    /// </summary>
    private void GetStrings()
    {
        _sFolderPathBin = ConfigurationManager.AppSettings["folderPathBin"];
        _sFolderPathData = ConfigurationManager.AppSettings["folderPathData"];
        _sFolderPathDataOrig = _sFolderPathData;
        _sFolderPathTmp = ConfigurationManager.AppSettings["folderPathTmp"];
        _sFolderPathTmpOrig = _sFolderPathTmp;
        _sRelativePathTmp = ConfigurationManager.AppSettings["relativePathTmp"];
        _sFolderPathReport = ConfigurationManager.AppSettings["folderPathReport"];
        _sFolderPathReportOrig = _sFolderPathReport;
        _sHelpFileURL = ConfigurationManager.AppSettings["helpFileURL"];
        _sDealproofDevHelpUrl = ConfigurationManager.AppSettings["dealproofDevHelpUrl"];
        _sDealproofQaHelpUrl = ConfigurationManager.AppSettings["dealproofQaHelpUrl"];
        _sDealproofProdHelpUrl = ConfigurationManager.AppSettings["dealproofProdHelpUrl"];
        _sDocumentAnalyzerDevHelpUrl = ConfigurationManager.AppSettings["documentAnalyzerDevHelpUrl"];
        _sDocumentAnalyzerQaHelpUrl = ConfigurationManager.AppSettings["documentAnalyzerQaHelpUrl"];
        _sDocumentAnalyzerProdHelpUrl = ConfigurationManager.AppSettings["documentAnalyzerProdHelpUrl"];
        _sUsageCounterServiceURL = ConfigurationManager.AppSettings["usageCounterServiceURL"];
        _sFederatedIdentityServiceURL = ConfigurationManager.AppSettings["federatedIdentityServiceURL"];
        _sUsageCounterId = ConfigurationManager.AppSettings["usageCounterId"];
        _sDealproofExeVersion = ConfigurationManager.AppSettings["dealproofExeVersion"];
        // The Minerex install folder is taken as two levels above the configured data folder,
        // before the Citrix move, so it stays the shared install location.
        _sMinerexFolderPathInstall = Utilities.DpUtil.GetParent(_sFolderPathData, 2);
        // CommonApplicationData is the machine-wide folder shared by all users, for example
        // C:\ProgramData on current Windows, which gives C:\ProgramData\Minerex.
        _sMinerexCommonApplicationPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Minerex";

        dealproofRegion = getProperty("dealproof_region", String.Empty);
        dealproofDtTable = getProperty("dealproof_dtTable", String.Empty);
        dealproofBiud = getProperty("dealproof_biud", String.Empty);
        // Only this option has a non-empty default: when unset it reads "y", while the others fall
        // back to String.Empty.
        enforceDoNotFlagListOnReports = getProperty("enforceDoNotFlagListOnReports", "y");
        removeMarkupClean = getProperty("removeMarkupClean", String.Empty);
        removeMarkupDontAskUser = getProperty("removeMarkupDontAskUser", String.Empty);
        removeMarkupApplyToAll = getProperty("removeMarkupApplyToAll", String.Empty);
        rememberReports = getProperty("RememberReports", String.Empty);
        showRefDocs = getProperty("showRefDocs", String.Empty);

        // Runs after the Orig copies are taken, so those keep the configured paths while the
        // working paths move.
        if (IsCitrixEnvironment)
			AdjustPathsForCitrix();
	}

    /// <summary>
    /// Like GetAvailableColors, this needs the dealproofConfigSection section, and the cast throws
    /// if that section is registered with another handler type.
    /// </summary>
    private void GetSuppressedFfcTags()
    {
        var DPCfgSect = (DealproofConfigSection) ConfigurationManager.GetSection("dealproofConfigSection");
        _suppressedFfcTags = DPCfgSect.SuppressedFfcTags;
    }

    /// <summary>
    /// A missing key and an empty value are treated alike and both give defaultValue; for example
    /// removeMarkupClean set to an empty string returns String.Empty, while dealproof_region set to
    /// x returns x. A value made only of spaces is not empty and is returned unchanged.
    /// </summary>
    private string getProperty(string propertyName, string defaultValue)
    {
        string property = ConfigurationManager.AppSettings[propertyName];
        
        if (!string.IsNullOrEmpty(property))
            return property;
        else
            return defaultValue;
    }
}
