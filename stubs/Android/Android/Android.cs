// Stand-in for the Android framework: the Android namespace's manifest permissions and framework resource ids.
namespace Android
{
    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>Ids of the framework's own resources (android.R), with the SDK's values.</summary>
    public sealed class Resource
    {
        public sealed class Color
        {
            public const int Transparent = 17170445;
        }

        public sealed class Id
        {
            public const int Background = 16908288;
            public const int Home = 16908332;
            public const int Input = 16908297;
            public const int Text1 = 16908308;
            public const int Title = 16908310;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }

        public sealed class String
        {
            public const int Ok = 17039370;
        }
    }
}
