/*
 * Holds the settings handed to the licensing lookup and picks the services endpoint from the
 * environment passed to the constructor; the other properties stay unset until a caller assigns
 * them.
 */
using System.Security.Principal;
using Minerex.West.DraftingAssistant.Utilities.Interfaces;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.DraftingAssistant.InstallShield
{
    class InstallConfig:IConfig
    {
        public string LicenseValidateDate { get; set; }
        public string LicenseKey { get; set; }
        public string LawType { get; set; }
        /// <summary>
        /// Kept as a string rather than a bool; the license command in Program sets it to the text
        /// "True".
        /// </summary>
        public string IsLitInstall { get;set; }
        public bool Debug { get; set; }
        public string WebApp { get; set; }

        /// <summary>
        /// No code in this class assigns the override properties, so they stay null.
        /// </summary>
        public string OverrideServicesEnv
        {
            get; private set;
        }

        public string OverrideDraftingDirectServicesUrl
        {
            get; private set;
        }

        public string DraftingServicesUrl
        {
            get; private set;
        }
        public string OnePassServicesUrl
        {
            get; private set;
        }

        const string DAServicesURL = "https://draftingservices.example/draftingservices/v1";
        const string DAServicesURLQA = "https://draftingservices.qa.example/draftingservices/v1";
        const string DAServicesURLDEV = "http://draftingservices.dev.example/draftingservices/v1";

        /// <summary>
        /// QA and Development each get their own services URL, and any other value, including
        /// Production, falls to the production URL; the second services URL is "NA" in every
        /// branch.
        /// </summary>
        public InstallConfig(ProductEnvironment environment)
        {
            switch (environment)
            {
                case ProductEnvironment.QA:
                    DraftingServicesUrl = DAServicesURLQA;
                    OnePassServicesUrl = "NA";
                    break;
                case ProductEnvironment.Development:
                    DraftingServicesUrl = DAServicesURLDEV;
                    OnePassServicesUrl = "NA";
                    break;
                default:
                    DraftingServicesUrl = DAServicesURL;
                    OnePassServicesUrl = "NA";
                    break;
            }
        }
    }
}
