/*
 * Groups the camera and file-storage sources and turns an activity result, given by its request
 * code and intent data, into an attachment when it can.
 */
using Android.Content;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    public interface IAndroidAttachmentProvider
    {
        ICameraAttachmentProvider Camera { get; }
        IFileStorageAttachmentProvider FileStorage { get; }
        bool TryHandleAttachmentResult(Android.Content.Context context, int requestCode, Intent data, out IAndroidAttachment attachment);
    }
}
