using System.IO;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// Hands content packages on to the Drafting Updater's data layer (032).
    /// </summary>
    internal static class DraftingUpdaterFactory
    {
        internal static void UpdateWLData(Stream zipStream, LawType lawType)
        {
            UpdateImplementer.ProcessZipStream(zipStream, lawType);
        }
    }
}
