/*
 * An attachment addressed by an Android Uri, with a kind and a display name; bitmap generation,
 * opening and deletion each report success through a bool.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    public interface IAndroidAttachment
    {
        Uri Uri { get; }

        AttachmentType AttachmentType { get; }

        string DisplayName { get; }

        bool TryGenerateBitmap(Android.Content.Context context, int width, int height, out Bitmap bitmap);

        bool TryOpenAttachment(Android.Content.Context context);

        bool TryDelete();
    }
}
