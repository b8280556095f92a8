// Stand-in for the Android framework: Android.Support.V7.Content (no type of it is used; the namespace is imported).
namespace Android.Support.V7.Content
{
    /// <summary>Holds the namespace, which the app imports.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
