// Stand-in for the Android framework: Java.Text (no type of it is used; the namespace is imported).
namespace Java.Text
{
    /// <summary>Holds the namespace, which the app imports.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
