using System.Configuration;

namespace Minerex.West.Dealproof.Config
{
    // One <add name="..."/> of the availableColors element.
    public class AvailableColor : ConfigurationElement
    {
        [ConfigurationProperty("name", IsKey = true, IsRequired = true)]
        public string Name => (string)this["name"];
    }
}
