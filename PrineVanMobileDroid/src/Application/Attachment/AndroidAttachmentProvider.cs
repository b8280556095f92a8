/*
 * Starts the camera and document-picker activities and turns their activity results into new
 * attachments. Each request provider launches an activity with its own request code; the hosting
 * activity then passes the result to TryHandleAttachmentResult. That method picks the URI by
 * request code, takes a persistable read grant for picked documents, looks up the display name
 * through the content resolver, and wraps everything in a NewAndroidAttachment. The camera path
 * shares state through the static LastUsedPhotoUri: RequestPhoto writes it before the capture
 * starts, and the result handler reads it when the capture returns.
 */
using System;
using System.IO;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;

using Android.Support.V4.Content;

using Android.Net;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Controls.Form;

using Uri = Android.Net.Uri;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    public class AndroidAttachmentProvider : IAndroidAttachmentProvider
    {
        /// <summary>
        /// Path type marking a stored path as a full URI string; AndroidAttachment and
        /// AttachmentProvider switch on it to parse the path instead of opening it as a file.
        /// </summary>
        public const string ANDROID_FILEPATHTYPE_URI = "Android-URI";

        public ICameraAttachmentProvider Camera { get; private set; }
        public IFileStorageAttachmentProvider FileStorage { get; private set; }

        protected Activity Activity { get; private set; }

        public AndroidAttachmentProvider(Activity activity)
        {
            Activity = activity;

            Camera = new CameraAttachmentProvider(Activity);
            FileStorage = new FileStorageAttachmentProvider(Activity);
        }

        /// <summary>
        /// Exceptions are recorded and turned into false with a null attachment; a null result, as
        /// from an unknown request code or a picker returning no data, also gives false, but
        /// without an error record.
        /// </summary>
        public bool TryHandleAttachmentResult(Android.Content.Context context, int requestCode, Intent data, out IAndroidAttachment attachment)
        {
            try
            {
                attachment = HandleAttachmentResult(context, requestCode, data);
            }
            catch (Exception e)
            {
                ApplicationUsage.RecordError(e, "Unable to handle attachment activity result");
                attachment = null;
            }

            return attachment != null;
        }

        private IAndroidAttachment HandleAttachmentResult(Android.Content.Context context, int requestCode, Intent data)
        {
            // isReadOnly marks document-picker results, whose URIs carry a grant that can be
            // persisted; camera URIs come from this app's own FileProvider and skip that step.
            var isReadOnly = false;
            Uri uri = null;
            AttachmentType attachmentType = AttachmentType.Document;

            // Localized fallback name, kept when the resolver query returns no row.
            string displayName = context.Resources.GetString(Resource.String.global_attachment);

            switch (requestCode)
            {
                case ActivityResultRequestCodes.FileRequest:
                    attachmentType = AttachmentType.Document;
                    uri = data?.Data;
                    isReadOnly = true;
                    break;

                case ActivityResultRequestCodes.GalleryImageRequest:
                    attachmentType = AttachmentType.Image;
                    uri = data?.Data;
                    isReadOnly = true;
                    break;

                case ActivityResultRequestCodes.CameraImageRequest:
                    attachmentType = AttachmentType.Image;
                    // The capture writes to the location passed in ExtraOutput, so the URI comes
                    // from the static field set by RequestPhoto rather than from the result data.
                    uri = CameraAttachmentProvider.LastUsedPhotoUri;
                    
                    if (uri != null) 
                    {
                        // Asks the media scanner to index the new photo so that gallery apps can
                        // see it.
                        var scanMediaFileIntent = new Intent(Intent.ActionMediaScannerScanFile);
                        scanMediaFileIntent.SetData(uri);
                        context.SendBroadcast(scanMediaFileIntent);
                    }
                    break;
            }

            if (uri != null)
            {
                // not all file sources allow persistence
                if (isReadOnly)
                {
                    // data is non-null here, because in both read-only cases uri came from
                    // data.Data; the mask keeps only the read grant from the flags the picker
                    // returned.
                    context.ContentResolver.TakePersistableUriPermission(
                        uri,
                        data.Flags & ActivityFlags.GrantReadUriPermission);
                }

                // determine the file's display name
                var cursor = context.ContentResolver.Query(uri, null, null, null, null);

                // Only the first row is read; if the cursor has no rows, the fallback name from
                // above stays.
                int nameIndex = cursor.GetColumnIndex(IOpenableColumns.DisplayName);
                if (cursor.MoveToFirst())
                {
                    displayName = cursor.GetString(nameIndex);
                }

                // always be sure to close the cursor
                cursor.Close();

                // The attachment only holds the URI, type and name; nothing is stored yet.
                return new NewAndroidAttachment(uri, attachmentType, displayName);

            }

            return null;
        }

        private class CameraAttachmentProvider : ICameraAttachmentProvider
        {
            public event EventHandler PhotoRequested;

            protected Activity Activity { get; private set; }

            /// <summary>
            /// Static, so it is shared by every instance and outlives a provider that is rebuilt
            /// for a new activity, for as long as the process lives.
            /// </summary>
            public static Uri LastUsedPhotoUri = null;

            public CameraAttachmentProvider(Activity activity)
            {
                Activity = activity;
            }

            public void RequestPhoto()
            {
                // Listeners are told before anything is tried, so they also hear about requests
                // that then fail or find no camera app.
                PhotoRequested?.Invoke(this, EventArgs.Empty);

                try
                {
                    Intent intent = new Intent(MediaStore.ActionImageCapture);

                    // Ensure that there's a camera activity to handle the intent
                    if (intent.ResolveActivity(Activity.PackageManager) != null)
                    {
                        // Attempt to create a file for the Photo
                        Java.IO.File photoFile;
                        // If no app handles the capture intent, or the file cannot be created, the
                        // method returns without starting anything.
                        if (TryCreatePhotoFile(Activity, out photoFile) && photoFile != null)
                        {
                            // The content URI lets the camera app write into this app's file; it
                            // uses the same authority that AndroidAttachment uses to build URIs
                            // for plain paths.
                            var photoUri = FileProvider.GetUriForFile(Activity, AndroidFileProvider.FileProviderAuthority, photoFile);

                            // Set before the activity starts so that HandleAttachmentResult can
                            // find the URI when the result arrives.
                            LastUsedPhotoUri = photoUri;

                            intent.PutExtra(MediaStore.ExtraOutput, photoUri);
                            // Continue only if the File was successfully created
                            
                            Activity.StartActivityForResult(intent, ActivityResultRequestCodes.CameraImageRequest);
                        }
                    }
                }
                catch (Exception e)
                {
                    ApplicationUsage.RecordError(e, "Failed to start camera request activity.");
                }
            }

            /// <summary>
            /// Creates an empty file in the app's external Pictures directory, named like
            /// JPEG_&lt;yyyyMMdd_HHmmss&gt;_&lt;random suffix&gt;.jpg from local time; on failure
            /// it records the error and returns false with a null file.
            /// </summary>
            private bool TryCreatePhotoFile(Android.Content.Context context, out Java.IO.File photoFile)
            {
                photoFile = null;

                // Create an image file name
                string timeStamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                string filename = "JPEG_" + timeStamp + "_";
                Java.IO.File storageDir = context.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);

                try
                {
                    photoFile = Java.IO.File.CreateTempFile(filename, ".jpg", storageDir);
                }
                catch (Exception ex)
                {
                    ApplicationUsage.RecordError(ex, "Failed to create temp file for camera image");
                    photoFile = null;
                    return false;
                }

                return true;
            }
        }

        private class FileStorageAttachmentProvider : IFileStorageAttachmentProvider
        {
            public event EventHandler FileRequested;

            protected Activity Activity { get; private set; }

            public FileStorageAttachmentProvider(Activity activity)
            {
                Activity = activity;
            }

            // http://developer.android.com/guide/topics/providers/document-provider.html
            public void RequestFile(AttachmentType attachmentType)
            {
                // Raised before the picker is started, so it fires even if starting the activity
                // fails.
                FileRequested?.Invoke(this, EventArgs.Empty);

                Intent intent = new Intent(Intent.ActionOpenDocument);
                // Image requests show only image types; every other type shows any file.
                intent.SetType(attachmentType == AttachmentType.Image ? "image/*" : "*/*");
                intent.AddCategory(Intent.CategoryOpenable);
                // Asks for read, write and persistable grants, so the returned URI can later be
                // passed to TakePersistableUriPermission in HandleAttachmentResult.
                intent.SetFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantPersistableUriPermission);

                try
                {
                    // The request code is chosen by type so that HandleAttachmentResult can map
                    // the result back to Image or Document.
                    Activity.StartActivityForResult(intent, attachmentType == AttachmentType.Image ? ActivityResultRequestCodes.GalleryImageRequest : ActivityResultRequestCodes.FileRequest);
                }
                catch (Exception e)
                {
                    ApplicationUsage.RecordError(e, "Failed to start file request activity.", attachmentType.ToString());
                }
            }
        }
    }
}
