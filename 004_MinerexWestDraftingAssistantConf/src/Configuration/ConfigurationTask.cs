/*
 * Base for tasks that each apply one configuration value. The constructor copies the data key and
 * allowed values from a map (a null map leaves both unset), subclasses implement Execute, and
 * Validate decides whether a value may be applied.
 */
using System.Collections.Generic;
using System.Linq;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public abstract class ConfigurationTask
    {
        protected ConfigurationTask(ConfigurationMap map)
        {
            if (map != null)
            {
                DataKey = map.DataKey;
                AllowedValues = map.AllowedValues;
            }
        }

        public string DataKey { get; set; }

        /// <summary>
        /// Treats null as empty and accepts anything when the allowed list is null or empty;
        /// otherwise it compares as strings, case-insensitively, so allowed {"Yes","No"} accepts
        /// "yes" and rejects "y".
        /// </summary>
        protected bool Validate(object value)
        {
            value = value ?? string.Empty;
            return AllowedValues == null || !AllowedValues.Any() ||
                   AllowedValues.Any(allowedVal =>
                   {
                       object v = allowedVal ?? string.Empty;
                       return v.ToString().ToUpperInvariant() == value.ToString().ToUpperInvariant();
                   });
        }

        public abstract void Execute(object value);
        protected IEnumerable<object> AllowedValues { get; private set; }
        protected string Uid { get; set; }
    }
}
