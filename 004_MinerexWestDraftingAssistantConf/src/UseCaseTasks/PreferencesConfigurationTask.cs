/*
 * Writes one value into the user's preference store under a product key path, encrypted when the
 * map asks for it.
 */
using Minerex.West.DraftingAssistant.ConfigurationManager.Configuration;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.UseCaseTasks
{
    public class PreferencesConfigurationTask : ConfigurationTask
    {
        public PreferencesConfigurationTask(PreferencesMap map, IPreferenceStore preferenceStoreCache)
            : base(map)
        {
            PreferenceStore = preferenceStoreCache;
            TargetKey = map.TargetKey;
            Path = map.Path;
            ShouldEncrypt = map.ShouldEncrypt;
        }

        public bool ShouldEncrypt { get; set; }

        public string TargetKey { get; set; }

        public IPreferenceStore PreferenceStore { get; set; }

        public string Path { get; set; }

        public override void Execute(object value)
        {
            // Values outside the allowed list are dropped without writing a log line.
            if (!Validate(value)) return;

            // Opens Path under the user root. ShouldEncrypt picks SetEncryptedValue over SetValue,
            // and it also makes DAConfigurationManager mask the value in its logs.
            IPreferenceKey section = PreferenceStore.OpenProductKey(PreferenceCategory.UserRoot, Path);
            if (ShouldEncrypt)
                section.SetEncryptedValue(TargetKey, value);
            else
                section.SetValue(TargetKey, value);
        }
    }
}
