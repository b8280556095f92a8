// Stand-in for the Android framework: Android.Hardware.Camera2.Params (no type of it is used; the namespace is imported).
namespace Android.Hardware.Camera2.Params
{
    /// <summary>Holds the namespace, which the app imports.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
