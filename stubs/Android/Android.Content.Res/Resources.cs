// Stand-in for the Android framework: Android.Content.Res resources, themes and styled attributes.
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>The app's resource values, read from its resource files (see ResourceTable).</summary>
    public class Resources : Java.Lang.Object
    {
        /// <summary>
        /// Values are looked up in ResourceTable by id and expected type; a missing one throws
        /// NotFoundException.
        /// </summary>
        internal readonly Theme ProcessTheme = new Theme();
        private readonly DisplayMetrics displayMetrics = new DisplayMetrics();

        internal Resources()
        {
        }

        public virtual DisplayMetrics DisplayMetrics => displayMetrics;

        public virtual float GetDimension(int id)
        {
            return ResourceTable.ToPixels(ResourceTable.GetValue(id, "Dimension"));
        }

        public virtual string GetString(int id)
        {
            return ResourceTable.GetValue(id, "String");
        }

        public virtual string GetText(int id)
        {
            return ResourceTable.GetValue(id, "String");
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string name) : base(name)
            {
            }
        }

        public class Theme : Java.Lang.Object
        {
            internal Theme()
            {
            }

            public virtual bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                // Always false here, unlike Android, which resolves the theme's attributes.
                return false;
            }
        }
    }

    public class TypedArray : Java.Lang.Object
    {
        internal TypedArray(int[] attrs)
        {
            Attributes = attrs;
        }

        internal int[] Attributes { get; }

        public virtual int GetResourceId(int index, int defValue)
        {
            return defValue;
        }

        public virtual void Recycle()
        {
        }
    }
}
