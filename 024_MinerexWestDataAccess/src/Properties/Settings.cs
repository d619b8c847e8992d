/*
 * Gives the data access layer the fixed configuration file name "WestDataConfig.json" through one
 * shared instance.
 */
namespace Minerex.West.DataAccess.Properties
{
    internal sealed class Settings
    {
        internal static readonly Settings Default = new Settings();
        internal string dataConfigFile { get { return "WestDataConfig.json"; } }
    }
}

namespace Minerex.West.DataAccess.Utilities
{
}
