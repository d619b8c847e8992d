// Stand-in for the maker's framework Minerex.West.Welvolia.Configuration (preference store): one XML file per
// product and scope under the user's (user categories) or the machine's (Machine, System) application-data folder
// ($WELVOLIA_CONFIG_DIR/User|Machine when set), keys addressed by slash paths, encrypted values kept with ProtectedData
// (GetValue gives back the value written, decrypted; GetEncryptedValue(name, false) the stored cipher text).
// A value missing in a user category is read from the machine's (the parts write settings to Machine and read Personal).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Minerex.West.Welvolia.Configuration
{
    public enum PreferenceCategory { User, Machine, Personal, System, Preferences, CurrentUser, UserRoot }

    public interface IPreferenceKey
    {
        object GetValue(string name);
        void SetValue(string name, object value);
        string[] GetValueNames();
        object GetEncryptedValue(string name, bool decrypt);
        void SetEncryptedValue(string name, object value);
    }

    public interface IPreferenceStore
    {
        IPreferenceKey OpenProductKey(PreferenceCategory category, string path);
        IPreferenceKey OpenStore(PreferenceCategory category, string subkey);
    }

    public class PreferencesXmlStore : IPreferenceStore
    {
        private readonly string _product;

        protected PreferencesXmlStore(string product) { _product = product; }

        public static IPreferenceStore GetXmlStore(string product) { return new PreferencesXmlStore(product); }

        internal static bool IsMachine(PreferenceCategory category)
        {
            return category == PreferenceCategory.Machine || category == PreferenceCategory.System;
        }

        internal string FileFor(PreferenceCategory category)
        {
            var machine = IsMachine(category);
            var root = Environment.GetEnvironmentVariable("WELVOLIA_CONFIG_DIR");
            root = string.IsNullOrEmpty(root)
                ? Environment.GetFolderPath(machine ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.ApplicationData)
                : Path.Combine(root, machine ? "Machine" : "User");
            return Path.Combine(Path.Combine(Path.Combine(root, "Minerex West"), _product), "preferences.xml");
        }

        public IPreferenceKey OpenProductKey(PreferenceCategory category, string path)
        {
            var machine = IsMachine(category);
            var key = new PreferenceXmlKey(FileFor(category), path, machine,
                machine ? null : new PreferenceXmlKey(FileFor(PreferenceCategory.Machine), path, true, null));
            key.Element(true);
            return key;
        }

        public IPreferenceKey OpenStore(PreferenceCategory category, string subkey) { return OpenProductKey(category, subkey); }
    }

    /// <summary>The older product-keyed store ("dealproof/userPrefs"), located as "OldXmlPreferences".</summary>
    [WWSIService("OldXmlPreferences")]
    public class OldPreferencesXmlStore : PreferencesXmlStore
    {
        public OldPreferencesXmlStore() : base("Preferences") { }

        public IPreferenceKey OpenKey(IPreferenceKey parent, string name)
        {
            var key = ((PreferenceXmlKey)parent).Child(name);
            if (key.Element(false) == null) throw new Exception("Key " + name + " does not exist.");
            return key;
        }

        public IPreferenceKey CreateKey(IPreferenceKey parent, string name)
        {
            var key = ((PreferenceXmlKey)parent).Child(name);
            key.Element(true);
            return key;
        }
    }

    internal class PreferenceXmlKey : IPreferenceKey
    {
        private static readonly object Sync = new object();
        private readonly string _file;
        private readonly string _path;
        private readonly bool _machine;
        private readonly PreferenceXmlKey _fallback;
        private XDocument _doc;

        internal PreferenceXmlKey(string file, string path, bool machine, PreferenceXmlKey fallback)
        {
            _file = file;
            _path = path ?? "";
            _machine = machine;
            _fallback = fallback;
        }

        /// <summary>Key and value names match regardless of case, as in the registry.</summary>
        private static bool Named(XElement e, string name)
        {
            return string.Equals((string)e.Attribute("name"), name, StringComparison.OrdinalIgnoreCase);
        }

        internal PreferenceXmlKey Child(string name) { return new PreferenceXmlKey(_file, _path + "/" + name, _machine, _fallback?.Child(name)); }

        /// <summary>Loads the file afresh and walks the slash path, creating the missing keys when asked.</summary>
        internal XElement Element(bool create)
        {
            // Other threads read and save the same file: one at a time.
            lock (Sync) return Walk(create);
        }

        private XElement Walk(bool create)
        {
            // A file it can't read is read as missing.
            try { _doc = File.Exists(_file) ? XDocument.Load(_file) : null; } catch (Exception) { _doc = null; }
            _doc = _doc ?? new XDocument(new XElement("preferences"));
            var element = _doc.Root;
            foreach (var part in _path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var child = element.Elements("key").FirstOrDefault(e => Named(e, part));
                if (child == null)
                {
                    if (!create) return null;
                    element.Add(child = new XElement("key", new XAttribute("name", part)));
                }
                element = child;
            }
            if (create) Save();
            return element;
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            // Written beside the file, then put in its place, so that another program never reads it half-written.
            var temp = _file + "." + Guid.NewGuid().ToString("N");
            _doc.Save(temp);
            if (!File.Exists(_file))
                try { File.Move(temp, _file); return; }
                catch (IOException) when (File.Exists(_file)) { } // another program made it meanwhile
            File.Replace(temp, _file, null);
        }

        private XElement Value(string name)
        {
            var key = Element(false);
            return key == null ? null : key.Elements("value").FirstOrDefault(e => Named(e, name));
        }

        private void Write(string name, object value, bool encrypted)
        {
            lock (Sync)
            {
                var key = Element(true);
                var element = key.Elements("value").FirstOrDefault(e => Named(e, name));
                if (element == null) key.Add(element = new XElement("value", new XAttribute("name", name)));
                var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "";
                element.Value = encrypted ? Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, Scope)) : text;
                element.SetAttributeValue("encrypted", encrypted ? "true" : null);
                Save();
            }
        }

        private DataProtectionScope Scope { get { return _machine ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser; } }

        public object GetValue(string name) { return GetEncryptedValue(name, true); }

        public void SetValue(string name, object value) { Write(name, value, false); }

        public void SetEncryptedValue(string name, object value) { Write(name, value, true); }

        public string[] GetValueNames()
        {
            var key = Element(false);
            var names = key == null ? new string[0] : key.Elements("value").Select(e => (string)e.Attribute("name")).ToArray();
            return _fallback == null ? names : names.Union(_fallback.GetValueNames(), StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>Values written in plain form come back as they are; encrypted ones are decrypted when asked.</summary>
        public object GetEncryptedValue(string name, bool decrypt)
        {
            var element = Value(name);
            if (element == null) return _fallback?.GetEncryptedValue(name, decrypt);
            if (!decrypt || (string)element.Attribute("encrypted") != "true") return element.Value;
            // A value it can't decrypt is read as missing.
            try { return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(element.Value), null, Scope)); }
            catch (Exception e) when (e is CryptographicException || e is FormatException) { return _fallback?.GetEncryptedValue(name, decrypt); }
        }
    }
}
