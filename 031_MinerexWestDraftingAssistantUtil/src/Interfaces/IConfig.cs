namespace Minerex.West.DraftingAssistant.Utilities.Interfaces
{
    // The settings the drafting service and licensing read (Config; the install helper's InstallConfig).
    public interface IConfig
    {
        bool Debug { get; }
        string DraftingServicesUrl { get; }
        string OnePassServicesUrl { get; }
        string OverrideServicesEnv { get; }
        string OverrideDraftingDirectServicesUrl { get; }
        string WebApp { get; }
        string LicenseKey { get; set; }
        string LicenseValidateDate { get; set; }
        string LawType { get; set; }
        string IsLitInstall { get; }
    }

    public interface ICommonConfig
    {
        bool Debug { get; }
    }
}
