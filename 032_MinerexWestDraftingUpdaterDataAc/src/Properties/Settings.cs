/*
 * Exposes the fixed configuration file name DUConfig.json through one shared instance.
 */
namespace Minerex.West.DraftingUpdater.DataAccess.Properties
{
    internal sealed class Settings
    {
        internal static readonly Settings Default = new Settings();
        internal string DUConfigFile { get { return "DUConfig.json"; } }
    }
}
