using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Win32;
using Minerex.West.DraftingAssistant.ConfigurationManager;
using Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions;
using Minerex.West.DraftingAssistant.ConfigurationManager.Logging;
using Minerex.West.Welvolia.Configuration;
using Xunit;

// The runs below share the process's preference folder, working folder and registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraftingAssistant.Tests
{
    /// <summary>Runs 004's Main with the drafting_configuration.xml that ships beside it.</summary>
    public class ConfigurationManagerTests
    {
        private static readonly string Dir = Path.Combine(Path.GetTempPath(), "da-config-tests-" + Guid.NewGuid().ToString("N"));
        private static readonly string ExeDir = Path.GetDirectoryName(typeof(Program).Assembly.Location);

        static ConfigurationManagerTests()
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("WELVOLIA_CONFIG_DIR", Dir);
            File.Copy(Path.Combine(ExeDir, "feature_drafting.xml"), Path.Combine(Dir, "feature_drafting.xml"));
        }

        private static ILogger Run(string ini)
        {
            Environment.CurrentDirectory = Dir;
            var logger = Log.Logger = new DefaultLogger(Path.Combine(Dir, "log"));
            var path = ini == null ? Path.Combine(Dir, "missing.ini") : Path.Combine(Dir, "settings.ini");
            if (ini != null) File.WriteAllText(path, "[Configuration]\n" + ini + "\n");
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { path } });
            return logger;
        }

        [Fact]
        public void PreferenceKeyLandsInTheStore()
        {
            Assert.Empty(Run("DefaultCourt=Supreme Court").Errors);
            var key = PreferencesXmlStore.GetXmlStore("DraftingAssistant").OpenProductKey(PreferenceCategory.Personal, "Product_Settings/DraftingAssistant/Preferences");
            Assert.Equal("Supreme Court", key.GetValue("DefaultCourt"));
        }

        [Fact]
        public void FeatureXmlKeySetsTheNodesAttribute()
        {
            Assert.Empty(Run("DraftingAssistant.enabled=false").Errors);
            Assert.Equal("false", (string)XDocument.Load(Path.Combine(Dir, "feature_drafting.xml")).Root.Attribute("enabled"));
        }

        [Fact]
        public void WsfKeyIsKeptForTheNextRun()
        {
            Assert.Empty(Run("OnePassURL=http://127.0.0.1:8080/onepass").Errors);
            Assert.Equal("http://127.0.0.1:8080/onepass", new WsfConfig().OnePassURL);
        }

        [Fact]
        public void RegistryKeyWritesUnderTheMappedPath()
        {
            const string path = @"Software\Minerex West\Container";
            object old;
            using (var key = Registry.LocalMachine.CreateSubKey(path)) old = key.GetValue("TargetDir");
            try
            {
                Assert.Empty(Run("TargetDir=" + Dir).Errors);
                using (var written = Registry.LocalMachine.OpenSubKey(path)) Assert.Equal(Dir, written.GetValue("TargetDir"));
            }
            finally
            {
                using (var key = Registry.LocalMachine.OpenSubKey(path, true))
                    if (old == null) key.DeleteValue("TargetDir", false); else key.SetValue("TargetDir", old);
            }
        }

        [Theory]
        [InlineData(null, "missing.ini")]
        [InlineData("NoSuchKey=1", "Could not find NoSuchKey")]
        [InlineData("DefaultCourt=a\nDefaultCourt=b", "Duplicate key found DefaultCourt")]
        [InlineData("DraftingAssistant.enabled=maybe", "maybe is not an allowed value for DraftingAssistant.enabled")]
        public void HarmlessMistakesEndInTheErrorCount(string ini, string error)
        {
            var errors = Run(ini).Errors;
            Assert.Contains(errors, e => e.Contains(error));
        }

        [Fact]
        public void PlaceholderTakesTheValueForTheOperatingSystem()
        {
            var file = Path.Combine(ExeDir, "drafting_configuration.xml");
            var settings = new AppSettings(new XDocumentFileAccessor(XDocument.Load(file), file)) { OS = "7" };
            Assert.Equal(@"C:\ProgramData\Minerex\West\Container\Features", settings.ValueOfPlaceholder("[FeaturesDir]"));
            Assert.Equal("", settings.ValueOfPlaceholder("[Unknown]"));
        }
    }
}
