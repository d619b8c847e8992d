/*
 * Sets one property of the machine configuration object by reflection, using the property named by
 * TargetKey, and converts text to bool when that property is Boolean.
 */
using System;
using System.Reflection;
using Minerex.West.DraftingAssistant.ConfigurationManager.Configuration;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.UseCaseTasks
{
    public class WsfConfigurationTask : ConfigurationTask
    {
        public WsfConfigurationTask(WsfConfigurationMap map, IWsfConfig wsfConfig) : base(map)
        {
            TargetKey = map.TargetKey;
            WsfConfig = wsfConfig;
        }

        public string TargetKey { get; set; }

        public IWsfConfig WsfConfig { get; set; }

        public override void Execute(object value)
        {
            if (Validate(value))
                setConfigurationWith(value);
        }

        /// <summary>
        /// Accepts what bool.TryParse accepts, such as "True" or "false", plus "0" and "1";
        /// anything else, for example "yes", throws ArgumentException, which ExecuteTasks logs.
        /// </summary>
        private bool parseBool(string value)
        {
            value = value.Trim();
            bool b;
            if (Boolean.TryParse(value, out b))
                return b;
            if (value == "0") return false;
            if (value == "1") return true;
            throw new ArgumentException("String value needs to be a permutation of true or false");
        }

        private void setConfigurationWith(object value)
        {
            // The property is looked up on the runtime type of WsfConfig; if no public property
            // matches, GetProperty returns null and the next step throws.
            PropertyInfo property = WsfConfig.GetType().GetProperty(TargetKey);
            var typedValue = getTypedValue(property, value);
            property.SetValue(WsfConfig, typedValue, null);
        }

        private object getTypedValue(PropertyInfo property, object value)
        {
            object typedValue = value;
            // Only properties whose type name is Boolean are converted; any other value is passed
            // to SetValue unchanged.
            if (value != null && property.PropertyType.Name == "Boolean")
                typedValue = parseBool(value as string);

            return typedValue;
        }
    }
}
