// Stand-in for the Android framework: Android.Opengl (no type of it is used; the namespace is imported).
namespace Android.Opengl
{
    /// <summary>Holds the namespace, which the app imports.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
