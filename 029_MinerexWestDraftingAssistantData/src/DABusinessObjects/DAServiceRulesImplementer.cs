using System;
using System.IO;
using Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.DraftingUpdater.DataAccess;

using Minerex.West.DraftingAssistant.DataAccess;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    ///  Handles the WL rule service calls (MSWL Impelementation)
    /// </summary>
    internal sealed class DAServiceRulesImplementer
    {
        #region Constructors
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Imports the packaged rules zip at the given path. The file is passed as an open stream,
        /// so it must exist and be readable, or File.OpenRead throws before any update runs.
        /// </summary>
        internal static void InsertRuleset(string pathToZip)
        {
            // The using block closes the file handle even when the update throws, so a failed
            // import never leaves the zip locked.
            using (FileStream fs = File.OpenRead(pathToZip))
            {
                // The data is always tagged as LawType.CaseLaw here, whatever the zip holds.
                DraftingUpdaterFactory.UpdateWLData(fs, LawType.CaseLaw);
            }
        }

        internal static void DeleteAllRules()
        {
            Database.DeleteAllRules();
        }

        /// <summary>
        /// Gets the Court by courtID.
        /// Returns the Court in a XML string format.
        /// </summary>
        /// <param name="courtID"></param>
        /// <returns></returns>
        internal static string GetCourt(string courtID)
        {
            // The Guid constructor throws on null or badly formed text, so courtID must already be
            // a valid Guid string.
            return Database.GetCourt(new Guid(courtID));
        }

        /// <summary>
        /// Gets the Courts by states.
        /// Returns the Courts within a state in a XML string format.
        /// </summary>
        /// <param name="stateAbbreviation"></param>
        /// <returns></returns>
        internal static string GetCourtsByState(string stateAbbreviation)
        {
            return Database.GetAllCourtsByState(stateAbbreviation);
        }

        /// <summary>
        /// Gets the Top X Courts.
        /// Returns the Courts as  XML string format.
        /// </summary>
        /// <param name="numToSelect"></param>
        /// <returns></returns>
        internal static string GetTopCourts(int numToSelect)
        {
            return Database.GetTopCourts(numToSelect);
        }

        /// <summary>
        /// Retrieves the ruleset in a XML format
        /// </summary>
        /// <param name="rulesetID"></param>
        /// <returns></returns>
        internal static string GetRuleSet(string rulesetID)
        {
            // The lookup is handed to DAServiceImplementer, not Database, unlike the court queries
            // above.
            string concatRuleSets = DAServiceImplementer.GetRuleSet(rulesetID);
            return concatRuleSets;
        }
        #endregion Methods
    }
}
