/*
 * Declares the configuration contract that other code works against. Most user, login and server
 * settings have setters, while values such as DataFilePath, InstallDir, HelpURL and the URL
 * overrides can only be read through it. It also declares three lifetime methods.
 */
using System;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
    public interface IConfig
    {
        string SponsorID { get; set; }
        string ClientID { get; set; }
        string AuthType { get; set; }
        int Percent1 { get; set; }
        int Percent2 { get; set; }
        decimal EstimatedTime { get; set; }
        bool IdentifyCitationsWithinParentheses { get; set; }
        bool SendDocToWest { get; set; }
        bool SendDocToKM { get; set; }
        bool SendDocToWestAllowed { get; set; }
        bool IdentifyProFormaCitations { get; set; }
        bool IncludeSubFolders { get; set; }
        bool ShowLocal { get; set; }
        

        /// <summary>
        /// Unlike most members here these have no setter, so their values come from the
        /// implementing class and callers cannot change them.
        /// </summary>
        string ReportURLOverride { get; }
        string MonitorURLOverride { get; }

        string LocalJurisdiction { get; set; }
        string LocalJurisdictionAbbr { get; set; }

        /// <summary>
        /// Only the reference is read-only; the interface itself does not stop a caller from
        /// changing the elements of the returned array.
        /// </summary>
        string[] ValidExtensions { get; }

        string IndexServerURL { get; }

        string KMKeyCode { get; }
        string KMServerURL { get; set; }
        string KmUsername { get; set; }
        string KmPassword { get; set; }
        bool SaveKMPass { get; set; }
        bool KMLastLoginSuccessful { get; set; }
        string CitatorServerURL { get; }
        string UserName { get; set; }
        string FirmNameShort { get; set; }
        string FirmName { get; set; }
        string DataFilePath { get; }
        string InstallDir { get; }
        string HelpURL { get; }
        string RSValForURL { get; }
        bool IsKMClient { get; }
        bool UsingKMCiteRec { get; }
        bool DeleteMarkupAtClose { get; set; }
        bool KeepItalicUlineFormatting { get; set; }
        int DaystoLog { get; set; }
        DateTime LastDateTimeCheck { get; set; }
        /// <summary>
        /// Of the three admin-tool password members only AdminToolPassword has a setter; the other
        /// two are read-only through this interface.
        /// </summary>
        string AdminToolPasswordNoPrompt { get; }
        string AdminToolPassword { get; set; }
        string AdminToolPasswordForKeyCite { get; }
        bool SavePW { get; set; }
        string AuthenticationClientID { get; }
        bool PromptForClientID { get; set; }
        bool RequireAutoLogin { get; set; }
        string TargetURL { get; set; }
        string OPUserName { get; set; }
        string OnePassPassword { get; set; }
        string WestlawPassword { get; set; }

        // Overrides from MarshalByRefObject
        object InitializeLifetimeService();
        object GetLifetimeService();
        /// <summary>
        /// These three use MarshalByRefObject's signatures, so a class deriving from it meets them
        /// through its inherited public methods.
        /// </summary>
        System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType);

    }
}
