/*
 * Writes one attribute of an XML node in the configuration document, picking the node by its "uid"
 * attribute.
 */
using Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions;
using Minerex.West.DraftingAssistant.ConfigurationManager.Configuration;
using Minerex.West.DraftingAssistant.ConfigurationManager.Logging;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.UseCaseTasks
{
    public class FeatureXmlConfigurationTask : ConfigurationTask
    {
        private readonly IXmlFileAccessor _xmlFileAccessor;

        public FeatureXmlConfigurationTask(FeatureXmlMap map, IXmlFileAccessor xmlFileAccessor) : base(map)
        {
            _xmlFileAccessor = xmlFileAccessor;
            Attribute = map.Attribute;
            Uid = map.Uid;
        }

        public string Attribute { get; set; }

        public override void Execute(object value)
        {
            // A value outside the allowed list is logged as "<value> is not an allowed value for
            // <uid>.<attribute>" and nothing is written.
            if (Validate(value))
                _xmlFileAccessor.SetAttributeValue("uid", Uid, Attribute, value);
            else
                Log.Error(value + " is not an allowed value for " + Uid + "." + Attribute);
        }
    }
}
