/*
 * Turns a configuration key into a task that can read or write it, choosing the task type from the
 * kind of map the mapper returns. The preference store and the XML file accessors are held in
 * static fields, so they are shared by every factory instance in the process. Keys the mapper
 * cannot resolve produce a no-op task that carries the mapper's error.
 */
using System.Collections.Generic;
using Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions;
using Minerex.West.DraftingAssistant.ConfigurationManager.UseCaseTasks;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public class ConfigurationTaskFactory : IConfigurationTaskFactory
    {
        /// <summary>
        /// Keyed by file path so all feature tasks on the same file share one accessor and one
        /// in-memory document.
        /// </summary>
        private static Dictionary<string, IXmlFileAccessor> _xmlFileAccessorCache = new Dictionary<string, IXmlFileAccessor>();
        private static IPreferenceStore _preferenceStoreCache;
        private readonly IConfigurationMapper _configurationMapper;
        private readonly IWsfConfig _wsfConfig;

        public ConfigurationTaskFactory(IConfigurationMapper configurationMapper, IPreferenceStore preferenceStore, IWsfConfig wsfConfig)
        {
            _configurationMapper = configurationMapper;
            _wsfConfig = wsfConfig;

            // Only the store passed to the first factory is kept; stores given to later instances
            // are ignored.
            if (_preferenceStoreCache == null)
            {
                _preferenceStoreCache = preferenceStore;
            }
        }

        public ConfigurationTask GetConfigurationTask(string key)
        {
            ConfigurationMap map = _configurationMapper.GetMap(key);

            if (map is WsfConfigurationMap)
            {
                return new WsfConfigurationTask(map as WsfConfigurationMap, _wsfConfig);
            }

            if (map is PreferencesMap)
            {
                return new PreferencesConfigurationTask(map as PreferencesMap, _preferenceStoreCache);
            }

            if (map is RegistryMap)
            {
                return new RegistryConfigurationTask(map as RegistryMap, new RegistryWrapper());
            }

            if (map is FeatureXmlMap)
            {
                FeatureXmlMap xmlMap = map as FeatureXmlMap;
                IXmlFileAccessor xmlFileAccessor;
                // When a path is already cached, the XDocument just loaded into this map is not
                // used; tasks edit the cached document instead.
                if (!_xmlFileAccessorCache.TryGetValue(xmlMap.Filepath, out xmlFileAccessor))
                {
                    xmlFileAccessor = new XDocumentFileAccessor(xmlMap.XDocument, xmlMap.Filepath);
                    _xmlFileAccessorCache.Add(xmlMap.Filepath, xmlFileAccessor);
                }


                return new FeatureXmlConfigurationTask(xmlMap, xmlFileAccessor);
            }

            {
                // Reached for ErrorMap and any other map type not checked above.
                return new NoOpConfigurationTask { DataKey = key, Reason = map.Error };
            }

        }
    }
}
