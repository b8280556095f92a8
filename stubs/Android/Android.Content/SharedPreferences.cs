// Stand-in for the Android framework: Android.Content shared preferences, kept per name in the device's data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content
{
    public interface ISharedPreferences : IJavaObject
    {
        bool Contains(string key);

        ISharedPreferencesEditor Edit();

        bool GetBoolean(string key, bool defValue);

        float GetFloat(string key, float defValue);

        int GetInt(string key, int defValue);

        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply();

        bool Commit();

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutFloat(string key, float value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>
    /// One named preferences file: typed values in memory, changed through an editor and written
    /// at each commit to shared_prefs/name.xml in Android's format, from where a later run reads them.
    /// </summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Files = new Dictionary<string, SharedPreferences>();

        /// <summary>The folder of the preferences files; null keeps them in memory only.</summary>
        internal static string Folder;

        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        private string path;

        internal static SharedPreferences Get(string name)
        {
            lock (Files)
            {
                if (!Files.TryGetValue(name ?? "null", out SharedPreferences preferences))
                {
                    preferences = new SharedPreferences();
                    Files[name ?? "null"] = preferences;
                    if (Folder != null)
                    {
                        preferences.path = Path.Combine(Folder, (name ?? "null") + ".xml");
                        preferences.Load();
                    }
                }
                return preferences;
            }
        }

        private void Load()
        {
            if (!File.Exists(path))
            {
                return;
            }
            foreach (XElement entry in XDocument.Load(path).Root.Elements())
            {
                string key = (string)entry.Attribute("name");
                string value = (string)entry.Attribute("value");
                // Only string, boolean, int and float entries are read; long and string-set
                // entries, which Android reads from the same XML format, are skipped, so their
                // keys are absent after a reload.
                switch (entry.Name.LocalName)
                {
                    case "string":
                        Values[key] = entry.Value;
                        break;
                    case "boolean":
                        Values[key] = value == "true";
                        break;
                    case "int":
                        Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "float":
                        Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                }
            }
        }

        /// <summary>Writes the values (the caller holds the lock on them).</summary>
        private void Save()
        {
            if (path == null)
            {
                return;
            }
            XElement map = new XElement("map", Values.Select(v => v.Value is string text
                ? new XElement("string", new XAttribute("name", v.Key), text)
                : new XElement(v.Value is bool ? "boolean" : v.Value is int ? "int" : "float", new XAttribute("name", v.Key),
                    new XAttribute("value", v.Value is bool flag ? (flag ? "true" : "false") : System.Convert.ToString(v.Value, CultureInfo.InvariantCulture)))));
            Directory.CreateDirectory(Folder);
            File.WriteAllText(path, "<?xml version='1.0' encoding='utf-8' standalone='yes' ?>\n" + map + "\n");
        }

        public bool Contains(string key)
        {
            lock (Values)
            {
                return Values.ContainsKey(key);
            }
        }

        public ISharedPreferencesEditor Edit()
        {
            return new Editor(this);
        }

        public bool GetBoolean(string key, bool defValue)
        {
            return Read(key, defValue);
        }

        public float GetFloat(string key, float defValue)
        {
            return Read(key, defValue);
        }

        public int GetInt(string key, int defValue)
        {
            return Read(key, defValue);
        }

        public string GetString(string key, string defValue)
        {
            return Read(key, defValue);
        }

        /// <summary>The stored value, or the default when absent; a value of another type fails as a cast (Android's ClassCastException).</summary>
        private T Read<T>(string key, T defValue)
        {
            lock (Values)
            {
                return Values.TryGetValue(key, out object value) ? (T)value : defValue;
            }
        }

        /// <summary>Collects changes and applies them all at once on Commit or Apply; removals go first.</summary>
        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences preferences;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private readonly List<string> removals = new List<string>();

            public Editor(SharedPreferences preferences)
            {
                this.preferences = preferences;
            }

            /// <summary>
            /// Apply commits and writes the file synchronously before returning, unlike Android,
            /// which updates memory at once and writes to disk in the background.
            /// </summary>
            public void Apply()
            {
                Commit();
            }

            /// <summary>
            /// It always returns true; a failed write throws from File.WriteAllText instead of
            /// returning false as Android's commit does.
            /// </summary>
            public bool Commit()
            {
                lock (preferences.Values)
                {
                    // Because all removals run before all puts, a Put on a key beats a Remove on
                    // it whatever their call order. In Android the later call wins, so Put then
                    // Remove removes the key there but keeps it here.
                    foreach (string key in removals)
                    {
                        preferences.Values.Remove(key);
                    }
                    foreach (KeyValuePair<string, object> change in changes)
                    {
                        if (change.Value == null)
                        {
                            preferences.Values.Remove(change.Key);
                        }
                        else
                        {
                            preferences.Values[change.Key] = change.Value;
                        }
                    }
                    preferences.Save();
                }
                removals.Clear();
                changes.Clear();
                return true;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutFloat(string key, float value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutInt(string key, int value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                return Put(key, value);
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                removals.Add(key);
                return this;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }
        }
    }
}
