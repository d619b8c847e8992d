/*
 * Configuration section that ConfigParams reads under the name dealproofConfigSection, exposing
 * the availableColors and suppressedFfcTags child collections through the base indexer, cast with
 * as.
 */
using System.Configuration;

using Minerex.West.FileConverter.Configuration;

namespace Minerex.West.Dealproof.Config
{
    public class DealproofConfigSection : ConfigurationSection
    {
        [ConfigurationProperty("availableColors")]
        public AvailableColors AvailableColors
        {
            get { return this["availableColors"] as AvailableColors; }
        }

        [ConfigurationProperty("suppressedFfcTags")]
        public SuppressedFfcTags SuppressedFfcTags
        {
            get { return this["suppressedFfcTags"] as SuppressedFfcTags; }
        }
    }
}
