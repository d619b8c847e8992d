// Stand-in for the maker's framework Minerex.West.Welvolia.Configuration (WSF configuration and registry migration):
// the WSF settings kept in the "WSF" preference store, the user's values over the machine's.
using System;
using Microsoft.Win32;

namespace Minerex.West.Welvolia.Configuration
{
    public interface IWsfConfig
    {
        string OnePassURL { get; set; }
        string OnePassUserName { get; set; }
        string OnePassPassword { get; set; }
        string WestLawPassword { get; set; }
        bool UseDifferentSignOn { get; set; }
        string TargetDir { get; set; }
    }

    public class WsfConfig : IWsfConfig
    {
        private const string Welvolia = "Product_Settings/WELVOLIA", Common = Welvolia + "/Common", Container = "Product_Settings/Container";
        private readonly PreferenceCategory _category;

        public WsfConfig() : this(PreferenceCategory.User) { }

        protected WsfConfig(PreferenceCategory category) { _category = category; }

        private static IPreferenceKey Key(PreferenceCategory category, string path)
        {
            return PreferencesXmlStore.GetXmlStore("WSF").OpenProductKey(category, path);
        }

        private string Get(string path, string name)
        {
            return (string)(Key(_category, path).GetEncryptedValue(name, true) ?? Key(PreferenceCategory.Machine, path).GetEncryptedValue(name, true));
        }

        private void Set(string path, string name, object value, bool encrypted = false)
        {
            var key = Key(_category, path);
            if (encrypted) key.SetEncryptedValue(name, value); else key.SetValue(name, value);
        }

        public string OnePassURL { get { return Get(Welvolia, "OnePassURL"); } set { Set(Welvolia, "OnePassURL", value); } }
        public string OnePassUserName { get { return Get(Common, "OPUserName"); } set { Set(Common, "OPUserName", value, true); } }
        public string OnePassPassword { get { return Get(Common, "P"); } set { Set(Common, "P", value, true); } }
        public string WestLawPassword { get { return Get(Common, "WLP"); } set { Set(Common, "WLP", value, true); } }
        public bool UseDifferentSignOn
        {
            get { bool b; return bool.TryParse(Get(Welvolia, "useDifferentSignOn"), out b) && b; }
            set { Set(Welvolia, "useDifferentSignOn", value); }
        }
        public string TargetDir { get { return Get(Container, "TargetDir"); } set { Set(Container, "TargetDir", value); } }
    }

    /// <summary>The machine-wide WSF settings, which every user's WsfConfig falls back to.</summary>
    public class WsfMachineConfig : WsfConfig
    {
        public WsfMachineConfig() : base(PreferenceCategory.Machine) { }
    }

    /// <summary>Moves a registry key (under location, in the hive of the category) into the product's preference file.</summary>
    public class Migrate
    {
        private readonly string _location;

        public Migrate(string location) { _location = location; }

        public void MoveRegToDefaultFileLocation(string subkey, PreferenceCategory category, bool deleteRegistryKey)
        {
            var hive = PreferencesXmlStore.IsMachine(category) ? Registry.LocalMachine : Registry.CurrentUser;
            var regPath = _location.TrimEnd('\\') + "\\" + subkey;
            using (var source = hive.OpenSubKey(regPath))
            {
                if (source == null) throw new ArgumentException("Registry key not found: " + regPath);
                var product = subkey.Split('\\', '/')[0];
                Copy(source, PreferencesXmlStore.GetXmlStore(product), category, "Product_Settings/" + subkey.Replace('\\', '/'));
            }
            if (deleteRegistryKey) hive.DeleteSubKeyTree(regPath);
        }

        private static void Copy(RegistryKey source, IPreferenceStore store, PreferenceCategory category, string path)
        {
            var key = store.OpenProductKey(category, path);
            foreach (var name in source.GetValueNames()) key.SetValue(name, source.GetValue(name));
            foreach (var name in source.GetSubKeyNames())
                using (var child = source.OpenSubKey(name)) Copy(child, store, category, path + "/" + name);
        }
    }
}

namespace Minerex.West.Welvolia.Configuration
{
    /// <summary>Plain stand-in for the OnePass sign-in service: no service here, so no transfer token is issued.</summary>
    public class OnePassServices
    {
        public string GetTransferToken(string userToken, string passwordToken, string registrationKey) { return string.Empty; }
    }
}
