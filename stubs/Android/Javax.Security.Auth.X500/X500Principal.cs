// Stand-in for the Android framework: Javax.Security.Auth.X500 distinguished names.
namespace Javax.Security.Auth.X500
{
    public sealed class X500Principal : Java.Lang.Object
    {
        public X500Principal(string name)
        {
            Name = name;
        }

        internal string Name { get; }
    }
}
