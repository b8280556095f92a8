// Stand-in for the Android framework: Android.OS bundles and parcelables.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    public interface IParcelable : IJavaObject
    {
    }

    public interface IBinder : IJavaObject
    {
    }

    /// <summary>A typed key/value map; values are kept as they were put.</summary>
    public class BaseBundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public virtual bool ContainsKey(string key)
        {
            return key != null && Values.ContainsKey(key);
        }

        public virtual bool GetBoolean(string key)
        {
            return Get(key, false);
        }

        public virtual int GetInt(string key)
        {
            return Get(key, 0);
        }

        public virtual string GetString(string key)
        {
            return Get<string>(key, null);
        }

        internal void Put(string key, object value)
        {
            Values[key] = value;
        }

        /// <summary>Reads a value of type T, or the default when absent or of another type (as Android does).</summary>
        internal T Get<T>(string key, T defaultValue)
        {
            return key != null && Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }
    }

    public sealed class Bundle : BaseBundle
    {
    }
}
