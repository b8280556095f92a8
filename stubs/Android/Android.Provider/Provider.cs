// Stand-in for the Android framework: Android.Provider documents and media store contracts.
using Android.Content;
using Android.Runtime;
using Uri = Android.Net.Uri;

namespace Android.Provider
{
    public interface IOpenableColumns : IJavaObject
    {
        const string DisplayName = "_display_name";
    }

    public class DocumentsContract : Java.Lang.Object
    {
        /// <summary>The id of a document URI (content://authority/document/id or .../tree/id/document/id), else null.</summary>
        public static string GetDocumentId(Uri documentUri)
        {
            string[] segments = documentUri.GetPathSegments();
            if (segments.Length >= 2 && segments[0] == "document")
            {
                return segments[1];
            }
            if (segments.Length >= 4 && segments[0] == "tree" && segments[2] == "document")
            {
                return segments[3];
            }
            // Android throws IllegalArgumentException for a URI that is not a document URI, but
            // this stub returns null.
            return null;
        }

        public static bool IsDocumentUri(Context context, Uri uri)
        {
            // The context is ignored here, while Android also requires the authority to belong to
            // an installed documents provider.
            return uri != null && uri.Scheme == "content" && GetDocumentId(uri) != null;
        }
    }

    public sealed class MediaStore : Java.Lang.Object
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public sealed class Audio
        {
            public sealed class Media
            {
                public static Uri ExternalContentUri => Uri.Parse("content://media/external/audio/media");
            }
        }

        public sealed class Images : Java.Lang.Object
        {
            public class ImageColumns
            {
                public const string Orientation = "orientation";
            }

            public sealed class Media : Java.Lang.Object
            {
                public static Uri ExternalContentUri => Uri.Parse("content://media/external/images/media");
            }
        }

        public sealed class Video
        {
            public sealed class Media
            {
                public static Uri ExternalContentUri => Uri.Parse("content://media/external/video/media");
            }
        }
    }
}
