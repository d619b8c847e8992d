/*
 * Resolves a configuration key to a typed map by searching four sections of a mapping XML
 * document: preferences, feature XML files, WSF and registry. The section elements are located
 * once in the constructor, and GetMap tries the sections in that order, returning the first map
 * that can be built or an ErrorMap. Paths may contain one bracketed placeholder, which is replaced
 * through IAppSettings before the map is returned. Feature maps also load the target XML file so
 * that a task can edit it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Linq;
using Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions;
using Minerex.West.DraftingAssistant.ConfigurationManager.UseCaseTasks;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public class DAConfigurationMapper : IConfigurationMapper
    {
        private const string AllowedValues = "allowed";
        private const string Attribute = "attr";
        private const string Encrypted = "encrypted";
        private const string Key = "key";
        private const string KeyName = "keyName";
        private const string Name = "name";
        private const string Node = "node";
        private const string Path = "path";
        private const string RegistryConfiguration = "registryConfiguration";
        private const string PreferencesConfiguration = "preferencesConfiguration";
        private const string WsfConfiguration = "wsfConfiguration";
        private const string Uid = "uid";
        private const string Url = "url";
        private const string XmlConfiguration = "xmlConfiguration";
        private readonly IAppSettings _appSettings;
        private readonly XElement _registryConfiguration;
        private readonly XElement _preferencesConfiguration;
        private readonly XElement _wsfConfiguration;

        private readonly XElement _xmlConfiguration;
        private readonly IXmlFileAccessor _xmlFileAccessor;

        /// <summary>
        /// Each section is found by element name anywhere in the mapping document and may be null
        /// when the document lacks it.
        /// </summary>
        public DAConfigurationMapper(IXmlFileAccessor xmlFileAccessor, IAppSettings appSettings)
        {
            _xmlFileAccessor = xmlFileAccessor;
            _appSettings = appSettings;

            _xmlConfiguration = xmlFileAccessor.GetElement(XmlConfiguration);
            _registryConfiguration = xmlFileAccessor.GetElement(RegistryConfiguration);
            _preferencesConfiguration = xmlFileAccessor.GetElement(PreferencesConfiguration);
            _wsfConfiguration = xmlFileAccessor.GetElement(WsfConfiguration);
        }

        public ConfigurationMap GetMap(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return new ErrorMap { Error = "Cannot map empty key" };
            }

            // A key defined in several sections is resolved by the first match in this order, so a
            // preferences entry hides a registry entry of the same uid.
            ConfigurationMap feature = createPreferencesMap(key, key) ?? createFeatureXmlMap(key) ?? createWsfMap(key) ?? createRegistryMap(key, key);

            if (feature == null)
            {
                return new ErrorMap { DataKey = key, Error = "Could not find " + key + ", either it is misspelled or configuration is not allowed for that setting." };
            }

            return feature;
        }

        private static IEnumerable<Object> getAllowedValues(XElement node, string attribute)
        {
            XElement allowedNode = node.Elements(Attribute).FirstOrDefault(e => areEqual(Name, attribute, e));

            return getAllowedValues(allowedNode);
        }

        /// <summary>
        /// Lazy iterator: the XML is read each time the sequence is enumerated, and a null node
        /// gives an empty sequence.
        /// </summary>
        private static IEnumerable<Object> getAllowedValues(XElement node)
        {
            if (node == null)
            {
                yield break;
            }
            foreach (XElement e in node.Descendants(AllowedValues))
            {
                yield return e.Value;
            }
        }

        /// <summary>
        /// Reads the target file from disk on every call.
        /// </summary>
        private ConfigurationMap buildFeatureXmlMap(string uid, string key, string targetAttribute, string filepath, IEnumerable<Object> allowedValues = null)
        {
            XDocument xDocument = _xmlFileAccessor.CreateAccessor(filepath).XDocument;

            FeatureXmlMap map = new FeatureXmlMap
            {
                Uid = uid,
                DataKey = key,
                Attribute = targetAttribute,
                AllowedValues = allowedValues ?? new List<Object>(),
                XDocument = xDocument,
                Filepath = filepath

            };

            return map;
        }

        private ConfigurationMap createPreferencesMap(string uid, string key)
        {
            XElement keyElement = getKeyElement(_preferencesConfiguration, key);

            ConfigurationMap map = null;
            // A key element without keyName or path produces no map, letting GetMap try the next
            // section.
            if (keyElement != null)
            {
                XAttribute targetAttribute = keyElement.Attribute(KeyName);
                if (targetAttribute != null)
                {
                    XAttribute path = keyElement.Attribute(Path);
                    XAttribute encrypted = keyElement.Attribute(Encrypted);


                    if (path != null)
                    {
                        map = new PreferencesMap
                        {
                            Uid = uid,
                            DataKey = key,
                            TargetKey = targetAttribute.Value,
                            AllowedValues = getAllowedValues(keyElement),
                            Path = path.Value,
                            ShouldEncrypt = (encrypted != null && encrypted.Value.ToLower() == "true")
                        };
                    }
                }
            }
            return map;
        }

        private ConfigurationMap createWsfMap(string key)
        {
            XElement keyElement = getKeyElement(_wsfConfiguration, key);

            ConfigurationMap map = null;
            if (keyElement != null)
            {
                XAttribute targetAttribute = keyElement.Attribute(KeyName);
                map = new WsfConfigurationMap
                {
                    DataKey = key,
                    TargetKey = targetAttribute.Value,
                    Uid = key,
                    AllowedValues = getAllowedValues(keyElement)
                };

            }

            return map;
        }

        private ConfigurationMap createFeatureXmlMap(string key)
        {
            ConfigurationMap map = null;

            // Only keys of exactly two non-empty dot-separated parts qualify: "Search.timeout"
            // selects node uid "Search" and attribute "timeout", whereas "Search" or "a.b.c" yield
            // null.
            string[] splits = key.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            if (splits.Length == 2)
            {
                XElement nodeElement = getNodeElement(splits[0]);
                if (nodeElement != null)
                {
                    string attribute = splits[1];
                    if (nodeElement.Parent != null)
                    {
                        // The file to edit comes from the url attribute of the node's parent
                        // element.
                        XAttribute homepage = nodeElement.Parent.Attribute(Url);


                        if (homepage != null)
                        {
                            string filepath = getPath(homepage.Value);
                            // Permitted values come from the node's "attr" child whose name
                            // matches the attribute.
                            IEnumerable<Object> allowedValues = getAllowedValues(nodeElement, attribute);


                            map = buildFeatureXmlMap(splits[0], key, attribute, filepath, allowedValues);

                        }
                    }
                }
            }

            return map;
        }

        private ConfigurationMap createRegistryMap(string key, string uid)
        {
            XElement keyElement = getKeyElement(_registryConfiguration, key);

            ConfigurationMap map = null;
            if (keyElement != null)
            {
                XAttribute targetAttribute = keyElement.Attribute(KeyName);
                if (targetAttribute != null)
                {
                    XAttribute path = keyElement.Attribute(Path);

                    if (path != null)
                    {
                        map = new RegistryMap
                        {
                            Uid = uid,
                            DataKey = key,
                            TargetKey = targetAttribute.Value,
                            AllowedValues = new List<Object>(),
                            Path = getPath(path.Value)
                        };
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// Takes the first "[" and the first "]" in the text: "[Root]\Feature.xml" gives "[Root]",
        /// while a missing bracket or "]" before "[" gives an empty string.
        /// </summary>
        private string extractPlaceholder(string stringWithPlaceholder)
        {
            string foundPlaceholder = string.Empty;

            int placeHolderStart = stringWithPlaceholder.IndexOf("[", StringComparison.InvariantCulture);
            int placeHolderEnd = stringWithPlaceholder.IndexOf("]", StringComparison.InvariantCulture);

            if (placeHolderStart >= 0 && placeHolderStart < placeHolderEnd)
            {
                int placeHolderLength = placeHolderEnd - placeHolderStart + 1;
                foundPlaceholder = stringWithPlaceholder.Substring(placeHolderStart, placeHolderLength);
            }
            return foundPlaceholder;
        }

        private XElement getKeyElement(XElement configuration, string uid)
        {
            // Matches the uid attribute with case-sensitive equality and takes the first key
            // element in document order.
            return configuration.Descendants(Key).FirstOrDefault(n => areEqual(Uid, uid, n));
        }

        private XElement getNodeElement(string uid)
        {
            return _xmlConfiguration.Descendants(Node).FirstOrDefault(n => areEqual(Uid, uid, n));
        }

        /// <summary>
        /// A path without a placeholder is used as it is.
        /// </summary>
        private string getPath(string pathFromAttribute)
        {
            string path = pathFromAttribute;

            string placeholder = extractPlaceholder(pathFromAttribute);

            if (!string.IsNullOrEmpty(placeholder))
            {
                string actualValue = _appSettings.ValueOfPlaceholder(placeholder);
                path = pathFromAttribute.Replace(placeholder, actualValue);
            }
            return path;
        }

        /// <summary>
        /// False when the attribute is missing; otherwise object.Equals compares the string value
        /// with the given value.
        /// </summary>
        private static bool areEqual(string attribute, object value, XElement a)
        {
            var attribiteValue = a.Attribute(attribute);
            return attribiteValue != null && object.Equals(attribiteValue.Value, value);
        }
    }
}
