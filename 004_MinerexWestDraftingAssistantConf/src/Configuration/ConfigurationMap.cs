/*
 * Base for the typed maps that describe where a configuration key is stored, its permitted values
 * and whether it is encrypted.
 */
using System;
using System.Collections.Generic;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public abstract class ConfigurationMap
    {
        public string DataKey { get; set; }
        public string Uid { get; set; }
        public string Error { get; set; }
        public IEnumerable<Object> AllowedValues { get; set; }
        public bool ShouldEncrypt { get; set; }
    }
}
