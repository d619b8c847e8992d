/*
 * Stands in for an unusable key: Execute does nothing, and Reason holds the error that
 * DAConfigurationManager logs.
 */
namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public class NoOpConfigurationTask : ConfigurationTask
    {
        public NoOpConfigurationTask() : base(null)
        {
        }

        public string Reason { get; set; }

        public override void Execute(object value)
        {
        }
    }
}
