// Stand-in for the Android framework: Android.Text.Method key listeners and movement methods.
using Android.Runtime;

namespace Android.Text.Method
{
    public interface IKeyListener : IJavaObject
    {
    }

    public interface IMovementMethod : IJavaObject
    {
    }

    /// <summary>The key listener an edit text has by default.</summary>
    internal sealed class TextKeyListener : Java.Lang.Object, IKeyListener
    {
        internal static readonly TextKeyListener Instance = new TextKeyListener();
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        private static readonly LinkMovementMethod instance = new LinkMovementMethod();

        private LinkMovementMethod()
        {
        }

        public static IMovementMethod Instance => instance;
    }
}
