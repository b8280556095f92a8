// Stand-in for the Android framework: Android.Webkit MIME types by file extension.
using System.Collections.Generic;

namespace Android.Webkit
{
    public class MimeTypeMap : Java.Lang.Object
    {
        private static readonly MimeTypeMap singleton = new MimeTypeMap();

        /// <summary>
        /// Only these extensions are known here, so any other gives null where Android's larger
        /// table would return a type.
        /// </summary>
        private static readonly Dictionary<string, string> Types = new Dictionary<string, string>
        {
            { "bmp", "image/bmp" },
            { "csv", "text/comma-separated-values" },
            { "doc", "application/msword" },
            { "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { "gif", "image/gif" },
            { "htm", "text/html" },
            { "html", "text/html" },
            { "jpeg", "image/jpeg" },
            { "jpg", "image/jpeg" },
            { "m4a", "audio/mpeg" },
            { "mov", "video/quicktime" },
            { "mp3", "audio/mpeg" },
            { "mp4", "video/mp4" },
            { "pdf", "application/pdf" },
            { "png", "image/png" },
            { "ppt", "application/vnd.ms-powerpoint" },
            { "pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { "txt", "text/plain" },
            { "wav", "audio/x-wav" },
            { "webp", "image/webp" },
            { "xls", "application/vnd.ms-excel" },
            { "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { "xml", "text/xml" },
            { "zip", "application/zip" }
        };

        private MimeTypeMap()
        {
        }

        public static MimeTypeMap Singleton => singleton;

        /// <summary>The MIME type of the (lower-case) extension, or null when unknown.</summary>
        public virtual string GetMimeTypeFromExtension(string extension)
        {
            return extension != null && Types.TryGetValue(extension, out string type) ? type : null;
        }
    }
}
