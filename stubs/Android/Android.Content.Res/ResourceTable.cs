// Stand-in for the Android framework: the app's compiled resource table, read from its Resource class and resource files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Android.Content.Res
{
    /// <summary>
    /// Maps resource ids to (type, name) through the app's generated Resource class (Resource.Id,
    /// Resource.String, ...), and names to values through the files of its Resources folder
    /// (values/*.xml, layout/*.xml, xml/*.xml). Types are the Resource class's nested class names.
    /// </summary>
    internal static class ResourceTable
    {
        internal const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        private static readonly Dictionary<int, KeyValuePair<string, string>> Names = new Dictionary<int, KeyValuePair<string, string>>();
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> ValueTypes = new Dictionary<string, string>
        {
            { "string", "String" }, { "dimen", "Dimension" }, { "color", "Color" }, { "bool", "Boolean" }, { "integer", "Integer" }
        };

        /// <summary>The app's Resources folder.</summary>
        internal static string Folder { get; private set; }

        /// <summary>Screen density: pixels per dp (the stand-in's screen is xhdpi).</summary>
        internal static float Density => 2f;

        /// <summary>Reads the app's Resource class (nested classes of int constants) and the values files of the folder.</summary>
        internal static void Load(Type resourceClass, string folder)
        {
            Folder = folder;
            Add(typeof(Android.Resource), "android:");
            Add(resourceClass, string.Empty);
            Values["String/android:ok"] = "OK";
            Values["Color/android:transparent"] = "#00000000";
            foreach (string file in Directory.GetFiles(Path.Combine(folder, "values"), "*.xml"))
            {
                foreach (XElement element in XDocument.Load(file).Root.Elements())
                {
                    string name = (string)element.Attribute("name");
                    if (name != null && ValueTypes.TryGetValue(element.Name.LocalName, out string type))
                    {
                        Values[type + "/" + name] = type == "String" ? Unescape(element) : element.Value.Trim();
                    }
                }
            }
        }

        /// <summary>The id of the named resource of the type ("Id", "String", "Layout"...), or 0.</summary>
        internal static int GetId(string type, string name)
        {
            return Ids.TryGetValue(type + "/" + name, out int id) ? id : 0;
        }

        /// <summary>The name of the resource with the id, or null.</summary>
        internal static string GetName(int id)
        {
            return Names.TryGetValue(id, out KeyValuePair<string, string> entry) ? entry.Value : null;
        }

        /// <summary>The value of the resource id as written in the values files; throws as Android does when it has none.</summary>
        internal static string GetValue(int id, string type)
        {
            if (!Names.TryGetValue(id, out KeyValuePair<string, string> entry) || entry.Key != type || !Values.TryGetValue(type + "/" + entry.Value, out string value))
            {
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return Resolve(value, type);
        }

        /// <summary>A value from a layout attribute or a values file: a reference "@type/name" is followed, other text is kept.</summary>
        internal static string Resolve(string value, string type)
        {
            for (int depth = 0; value != null && value.StartsWith("@") && depth < 8; depth++)
            {
                string[] parts = value.Substring(1).Split('/');
                if (parts.Length != 2)
                {
                    break;
                }
                string key = parts[0].StartsWith("android:") ? "android:" + parts[1].ToLowerInvariant() : parts[1];
                string referenced = (parts[0].EndsWith("dimen") ? "Dimension" : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(parts[0].Replace("android:", string.Empty))) + "/" + key;
                value = Values.TryGetValue(referenced, out string next) ? next : null;
            }
            return value;
        }

        /// <summary>A dimension ("16dp", "12sp", "3px", "1in"...) in pixels.</summary>
        internal static float ToPixels(string value)
        {
            value = value?.Trim() ?? string.Empty;
            string number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float amount = float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out float parsed) ? parsed : 0f;
            switch (value.Substring(number.Length))
            {
                case "dp":
                case "dip":
                case "sp":
                    return amount * Density;
                case "pt":
                    return amount * 160f * Density / 72f;
                case "in":
                    return amount * 160f * Density;
                case "mm":
                    return amount * 160f * Density / 25.4f;
                default:
                    return amount;
            }
        }

        /// <summary>A colour "#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB" as an ARGB int.</summary>
        internal static int ToColor(string value)
        {
            string hex = (value ?? string.Empty).Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }
            uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return (int)(hex.Length == 6 ? argb | 0xFF000000 : argb);
        }

        /// <summary>The layout file of the layout id, or null.</summary>
        internal static XDocument GetLayout(int id)
        {
            string name = Names.TryGetValue(id, out KeyValuePair<string, string> entry) && entry.Key == "Layout" ? entry.Value : null;
            return name == null ? null : LoadFile("layout", name);
        }

        /// <summary>The XML file of the folder ("layout", "xml") with the name, any case, or null; each file is read once.</summary>
        internal static XDocument LoadFile(string folder, string name)
        {
            return Files.GetOrAdd(folder + "/" + name.ToLowerInvariant(), key =>
            {
                string directory = Path.Combine(Folder, folder);
                string path = Directory.Exists(directory)
                    ? Directory.GetFiles(directory, "*.xml").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    : null;
                return path == null ? null : XDocument.Load(path);
            });
        }

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, XDocument> Files = new System.Collections.Concurrent.ConcurrentDictionary<string, XDocument>();

        private static void Add(Type resourceClass, string prefix)
        {
            foreach (Type nested in resourceClass.GetNestedTypes())
            {
                foreach (FieldInfo field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral && f.FieldType == typeof(int)))
                {
                    // The framework's names are lower case in XML (@android:id/text1 is Resource.Id.Text1).
                    string name = prefix + (prefix.Length == 0 ? field.Name : field.Name.ToLowerInvariant());
                    int id = (int)field.GetRawConstantValue();
                    Names[id] = new KeyValuePair<string, string>(nested.Name, name);
                    Ids[nested.Name + "/" + name] = id;
                }
            }
        }

        /// <summary>The text of a string resource as aapt compiles it: markup dropped, escapes undone, white space collapsed outside quotes.</summary>
        private static string Unescape(XElement element)
        {
            string raw = element.Value;
            StringBuilder text = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (c == '\\' && i + 1 < raw.Length)
                {
                    char next = raw[++i];
                    text.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && char.IsWhiteSpace(c))
                {
                    if (text.Length > 0 && text[text.Length - 1] != ' ')
                    {
                        text.Append(' ');
                    }
                }
                else
                {
                    text.Append(c);
                }
            }
            return quoted ? text.ToString() : text.ToString().Trim();
        }
    }
}
