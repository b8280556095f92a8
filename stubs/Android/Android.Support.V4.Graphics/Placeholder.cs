// Stand-in for the Android framework: Android.Support.V4.Graphics (no type of it is used; the namespace is imported).
namespace Android.Support.V4.Graphics
{
    /// <summary>Holds the namespace, which the app imports.</summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    /// <summary>Holds the namespace, which the app imports.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
