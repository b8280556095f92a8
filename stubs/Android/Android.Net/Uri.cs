// Stand-in for the Android framework: Android.Net.Uri, parsed from its string form.
using Android.OS;

namespace Android.Net
{
    /// <summary>An immutable URI reference: scheme:[//authority]path[?query][#fragment].</summary>
    public abstract class Uri : Java.Lang.Object, IParcelable
    {
        public abstract string Authority { get; }

        public abstract string Path { get; }

        public abstract string Scheme { get; }

        public static Uri Parse(string uriString)
        {
            return new StringUri(uriString);
        }

        /// <summary>The decoded value of the first query parameter with that name, or null.</summary>
        public virtual string GetQueryParameter(string key)
        {
            return null;
        }

        /// <summary>The decoded segments of the path, split at '/' before decoding.</summary>
        internal abstract string[] GetPathSegments();

        private sealed class StringUri : Uri
        {
            private readonly string text;
            private readonly string scheme;
            private readonly string authority;
            private readonly string path;
            private readonly string query;

            public StringUri(string text)
            {
                this.text = text;
                string rest = text;
                int colon = text.IndexOf(':');
                // Android takes all text before the first ':' as the scheme, while this stub takes
                // no scheme when that colon comes first or follows a '/', '?' or '#'.
                if (colon > 0 && text.IndexOfAny(new[] { '/', '?', '#' }, 0, colon) < 0)
                {
                    scheme = text.Substring(0, colon);
                    rest = text.Substring(colon + 1);
                }
                if (scheme != null && !rest.StartsWith("/"))
                {
                    // For an opaque URI such as "a:b" the query stays null, so GetQueryParameter
                    // returns null here, where Android throws UnsupportedOperationException.
                    return;
                }
                int hash = rest.IndexOf('#');
                if (hash >= 0)
                {
                    rest = rest.Substring(0, hash);
                }
                int question = rest.IndexOf('?');
                if (question >= 0)
                {
                    query = rest.Substring(question + 1);
                    rest = rest.Substring(0, question);
                }
                if (rest.StartsWith("//"))
                {
                    int slash = rest.IndexOf('/', 2);
                    authority = slash < 0 ? rest.Substring(2) : rest.Substring(2, slash - 2);
                    rest = slash < 0 ? string.Empty : rest.Substring(slash);
                }
                path = rest;
            }

            public override string Authority => Decode(authority, false);

            public override string Path => Decode(path, false);

            public override string Scheme => scheme;

            public override string GetQueryParameter(string key)
            {
                if (query == null)
                {
                    return null;
                }
                foreach (string pair in query.Split('&'))
                {
                    int equals = pair.IndexOf('=');
                    string name = equals < 0 ? pair : pair.Substring(0, equals);
                    if (Decode(name, true) == key)
                    {
                        return equals < 0 ? string.Empty : Decode(pair.Substring(equals + 1), true);
                    }
                }
                return null;
            }

            internal override string[] GetPathSegments()
            {
                if (path == null)
                {
                    return new string[0];
                }
                return System.Array.ConvertAll(path.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries), segment => Decode(segment, false));
            }

            public override string ToString()
            {
                return text;
            }

            private static string Decode(string value, bool plusIsSpace)
            {
                if (value == null)
                {
                    return null;
                }
                return System.Uri.UnescapeDataString(plusIsSpace ? value.Replace('+', ' ') : value);
            }
        }
    }
}
