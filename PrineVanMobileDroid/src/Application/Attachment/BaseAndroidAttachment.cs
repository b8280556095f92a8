using System;

using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Webkit;

using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Controls;

using Uri = Android.Net.Uri;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    /// <summary>
    /// Shared open, preview and delete behaviour over whatever URI a subclass supplies.
    /// </summary>
    public abstract class BaseAndroidAttachment : IAndroidAttachment
    {
        public abstract Uri Uri { get; }

        public abstract AttachmentType AttachmentType { get; }

        public abstract string DisplayName { get; }

        public bool TryGenerateBitmap(Android.Content.Context context, int width, int height, out Bitmap bitmap)
        {
            bitmap = null;

            try
            {
                // Any load failure is logged and reported as false instead of thrown.
                bitmap = AndroidControlUtility.LoadAndResizeBitmap(context, Uri, width, height);
            }
            catch (Exception ex)
            {
                bitmap = null;

                ApplicationUsage.RecordError(ex, "Failed creating bitmap for attachment");
            }

            return bitmap != null;
        }

        public bool TryOpenAttachment(Android.Content.Context context)
        {
            string mime = null;

            // A dot at the start, e.g. ".jpg", is not treated as an extension.
            if (DisplayName.IndexOf('.') > 0)
            {
                mime = MimeTypeMap.Singleton.GetMimeTypeFromExtension(DisplayName.Substring(DisplayName.LastIndexOf('.') + 1));
            }

            // at times URI permissions have changed, so attempt another update, 
            // there is no guarentee it will work, but it is worth a try
            try
            {
                context.ContentResolver.TakePersistableUriPermission(
                    Uri,
                    ActivityFlags.GrantReadUriPermission);

            }
            catch (Exception ex)
            {
                ApplicationUsage.RecordWarning(ex, "Failed to get updated URI premissions");
            }

            try
            {
                // Using the mime type from the URI does not work well when opening the URI with an Intent
                // java.lang.IllegalStateException: Failed to resolve MIME type file: (backed by Xamarin.Android.Support.Core.Utils.FileProvider)

                Intent intent = new Intent();
                intent.SetAction(Intent.ActionView);
                intent.SetDataAndType(Uri, mime ?? "*/*");

                // The viewer app needs the read grant to open content URIs from this app.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                context.StartActivity(intent);
            }
            catch (Exception e)
            {
                ApplicationUsage.RecordError(e, "Failed to open attachment");
                return false;
            }

            return true;
        }

        /// <summary>
        /// New attachments have nothing stored, so deleting them always succeeds.
        /// </summary>
        public virtual bool TryDelete()
        {
            return true;
        }
    }
}
