/*
 * Provides Android helpers for the form screens. They cover view visibility and touch feedback,
 * intent extras, runtime permission checks and requests, icon lookup for categories and form
 * actions, list height measurement, status bar height, and image and file path lookup from URIs.
 * The permission checks and requests share the same permission sets, and a request only asks for
 * permissions that are still denied. Image loading runs in a fixed order: read the image bounds,
 * pick a power-of-two sample size, decode, then rotate using EXIF or MediaStore orientation. Path
 * lookup turns document, content and file URIs into file system paths by querying the content
 * resolver.
 */
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Provider;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Java.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrineVan.Mobile.Core.Usage;
using PrineVan.Mobile.Droid.Activities;
using PrineVan.Mobile.Droid.Activities.Form;
using static PrineVan.Mobile.Droid.Application.AndroidApplication;
using PrineVan.Mobile.Droid.Controls.Form;
using PrineVan.Platform.Configuration.Forms;
using Orientation = Android.Media.Orientation;
using Uri = Android.Net.Uri;

namespace PrineVan.Mobile.Droid.Controls
{
    public static class AndroidControlUtility
    {
        /// <summary>
        /// With visible false, collapseWhenHidden picks Gone (frees the layout space) over Invisible (keeps the
        /// space); it defaults to Gone.
        /// </summary>
        public static void SetVisible(this View view, bool visible = true, bool collapseWhenHidden = true)
        {
            view.Visibility = visible ? ViewStates.Visible : (collapseWhenHidden ? ViewStates.Gone : ViewStates.Invisible);
        }

        /// <summary>
        /// Only Visible counts as visible, so both Invisible and Gone return false.
        /// </summary>
        public static bool IsVisible(this View view)
        {
            return view.Visibility == ViewStates.Visible;
        }

        /// <summary>
        /// Stores a null value as -1, so a receiver cannot tell null apart from a real -1. A null
        /// intent is returned as null without throwing.
        /// </summary>
        public static Intent PutExtra(this Intent intent, string name, int? value)
        {
            if (intent != null) 
            {
                intent.PutExtra(name, value != null ? value.Value : -1);
            }

            return intent;
        }

        public static void AddClickableUserInterfaceFeedback(this View view)
        {
            // Resolves the theme's selectableItemBackground attribute so the view shows the
            // standard ripple or highlight when pressed.
            var array = view.Context.ObtainStyledAttributes(new int[] { Resource.Attribute.selectableItemBackground });

            // If the theme does not define the attribute, GetResourceId falls back to the
            // transparent color resource, so the view gets no visible feedback.
            view.SetBackgroundResource(array.GetResourceId(0, Android.Resource.Color.Transparent));
            // The styled attribute array must be recycled after use so Android can reuse it.
            array.Recycle();
        }

        /// <summary>
        /// Determines if permissions to write/read to the camera directory is needed.
        /// </summary>
        /// <param name="requester">The requesting activity.</param>
        /// <returns>True if permission is needed and false otherwise.</returns>
        public static bool NeedsCameraPermissions(this IRequestPermissionsResultRequester requester)
        {
            // The camera set also contains both storage permissions, so this is true if any one of
            // the three is not granted.
            return NeedsAttachmentPermissions(requester, CameraPermissions);
        }

        /// <summary>
        /// Determines if permissions to write/read to the gallery directory is needed.
        /// </summary>
        /// <param name="requester">The requesting activity.</param>
        /// <returns>True if permission is needed and false otherwise.</returns>
        public static bool NeedsGalleryPermissions(this IRequestPermissionsResultRequester requester)
        {
            return NeedsAttachmentPermissions(requester, StoragePermissions);
        }

        /// <summary>
        /// Determines if permissions to read/write storage directory is needed.
        /// </summary>
        /// <param name="requester">The requesting activity.</param>
        /// <returns>True if permission is needed and false otherwise.</returns>
        public static bool NeedsFileExplorerPermissions(this IRequestPermissionsResultRequester requester)
        {
            return NeedsAttachmentPermissions(requester, StoragePermissions);
        }

        /// <summary>
        /// Determines if permissions to read/write storage directory is needed.
        /// </summary>
        /// <param name="requester">The requesting activity.</param>
        /// <returns>True if permission is needed and false otherwise.</returns>
        public static bool NeedsStoragePermissions(this IRequestPermissionsResultRequester requester)
        {
            return NeedsAttachmentPermissions(requester, StoragePermissions);
        }

        /// <summary>
        /// Returns true as soon as it finds one permission that is not granted, and false only when
        /// every permission in the set is granted.
        /// </summary>
        private static bool NeedsAttachmentPermissions(this IRequestPermissionsResultRequester requester, string[] permissions)
        {
            foreach (var permission in permissions)
            {
                if (ContextCompat.CheckSelfPermission(requester.Activity, permission) != Permission.Granted)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Request the missing permissions needed for the camera directory.
        /// </summary>
        /// <param name="requester">The requester.</param>
        public static void RequestMissingCameraPermissions(this IRequestPermissionsResultRequester requester)
        {
            RequestMissingPermissions(requester, CameraPermissions, RequestPermissionsResultCodes.CameraPermissionsRequest);
        }

        /// <summary>
        /// Request the missing permissions needed for the gallery directory.
        /// </summary>
        /// <param name="requester">The requester.</param>
        public static void RequestMissingGalleryPermissions(this IRequestPermissionsResultRequester requester)
        {
            RequestMissingPermissions(requester, StoragePermissions, RequestPermissionsResultCodes.GalleryPermissionsRequest);
        }

        /// <summary>
        /// Request the missing permissions needed for the file explorer directory.
        /// </summary>
        /// <param name="requester">The requester.</param>
        public static void RequestMissingFileExplorerPermissions(this IRequestPermissionsResultRequester requester)
        {
            RequestMissingPermissions(requester, StoragePermissions, RequestPermissionsResultCodes.FileExplorerPermissionsRequest);
        }

        /// <summary>
        /// Request the missing permissions needed for the storage directory.
        /// </summary>
        /// <param name="requester">The requester.</param>
        public static void RequestMissingStoragePermissions(this IRequestPermissionsResultRequester requester)
        {
            RequestMissingPermissions(requester, StoragePermissions, RequestPermissionsResultCodes.StoragePermissionsRequest);
        }

        private static void RequestMissingPermissions(IRequestPermissionsResultRequester requester, string[] permissions, int requestCode)
        {
            // Only form activities hold the current requester. Other activities still get the
            // request, but nothing is recorded on them.
            var formAcitivty = requester.Activity as IFormActivity;

            if (formAcitivty != null)
            {
                // The requester is recorded before the request is made, so it is already in place
                // when the permission result comes back to the activity.
                formAcitivty.CurrentRequestPermissionsResultRequester = requester;
            }

            // Collects only the denied permissions, so the system dialog never asks again for one
            // that was already granted.
            IList<string> missingPermissions = new List<string>();
            foreach (var permission in permissions)
            {
                if (ContextCompat.CheckSelfPermission(requester.Activity, permission) != Permission.Granted)
                {
                    missingPermissions.Add(permission);
                }
            }

            // When nothing is missing no request is made, so no permission result callback will
            // arrive for this request code.
            if (missingPermissions.Any())
            {
                // The request code comes back in the activity's permission result, which tells
                // camera, gallery, file explorer and storage flows apart.
                ActivityCompat.RequestPermissions(requester.Activity, missingPermissions.ToArray(), requestCode);
            }
        }

        /// <summary>
        /// Determines if an intent can be resolved to take a picture.
        /// </summary>
        /// <returns>True if an intent can be resolved and false otherwise.</returns>
        public static bool CanTakePictures(this IRequestPermissionsResultRequester requester)
        {
            try
            {
                var takePictureIntent = new Intent(MediaStore.ActionImageCapture);
                // True only if some installed app can handle the image capture intent.
                return takePictureIntent.ResolveActivity(requester.Activity.PackageManager) != null;
            }
            catch (Exception exception)
            {
                // Any failure while resolving is logged and treated as "cannot take pictures".
                ApplicationUsage.RecordError(exception, "Failed to determine if the device can take pictures.");
                return false;
            }
        }

        /// <summary>
        /// Gets a list of permissions for the storage directory.
        /// </summary>
        private static string[] StoragePermissions
        {
            get
            {
                // A new array is built on every access, so callers may change it without affecting
                // later calls.
                return new string[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage };
            }
        }

        /// <summary>
        /// Gets a list of permissions for the camera directory.
        /// </summary>
        private static string[] CameraPermissions
        {
            get
            {
                return new string[] { Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage };
            }
        }

        /// <summary>
        /// Sums the unspecified-size measured height of every adapter row plus the dividers between
        /// them. For example, 3 rows of 48 px with a 1 px divider give 144 + 2 = 146.
        /// </summary>
        public static int CalculateListViewRequiredHieght(ListView view)
        {
            var listViewAdapter = view.Adapter;

            int totalHeight = 0;

            for (int i = 0; i < listViewAdapter.Count; i++)
            {
                // Creates each row view fresh with no recycled view, so every row is inflated and
                // bound just to be measured.
                var listItem = listViewAdapter.GetView(i, null, view);
                
                // Unspecified measure specs let each row report its natural height without any
                // constraint from the parent.
                listItem.Measure(View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));

                totalHeight += listItem.MeasuredHeight;
            }

            // There is one divider fewer than there are rows.
            var dividerHeight = view.DividerHeight * (listViewAdapter.Count - 1);
            totalHeight += dividerHeight;

            return totalHeight;
        }

        /// <summary>
        /// Matching ignores case, and several spellings map to one icon, for example "Near Miss"
        /// and "nearmiss". A null or empty category throws ArgumentNullException.
        /// </summary>
        public static int GetCategoryIconResourceId(this string category, IconSize size = IconSize.Default)
        {
            if (string.IsNullOrEmpty(category))
            {
                throw new ArgumentNullException("category");
            }

            switch (category.ToLowerInvariant())
            {
                case "incident":
                    switch (size)
                    {
                        case IconSize.Large:
                            return Resource.Drawable.ic_category_incident_large;
                        case IconSize.Small:
                            return Resource.Drawable.ic_category_incident_small;
                        default:
                            return Resource.Drawable.ic_category_incident;
                    }

                case "nearmiss":
                case "near miss":
                    switch (size)
                    {
                        case IconSize.Large:
                            return Resource.Drawable.ic_category_near_miss_large;
                        case IconSize.Small:
                            return Resource.Drawable.ic_category_near_miss_small;
                        default:
                            return Resource.Drawable.ic_category_near_miss;
                    }

                case "hazardid":
                case "hazard id":
                case "hazardidentification":
                case "hazard identification":
                    switch (size)
                    {
                        case IconSize.Large:
                            return Resource.Drawable.ic_category_hazard_large;
                        case IconSize.Small:
                            return Resource.Drawable.ic_category_hazard_small;
                        default:
                            return Resource.Drawable.ic_category_hazard;
                    }

                // Observation has no small icon, so Small falls through to the default-size
                // drawable.
                case "observation":
                    switch (size)
                    {
                        case IconSize.Large:
                            return Resource.Drawable.ic_category_observation_large;
                        default:
                            return Resource.Drawable.ic_category_observation;
                    }
                // Inspection also has no small variant, so Small returns the default-size
                // drawable.
                case "inspection":
                    switch (size)
                    {
                        case IconSize.Large:
                            return Resource.Drawable.ic_category_inspection_large;
                        default:
                            return Resource.Drawable.ic_category_inspection;
                    }
                default:
                    // Any other name goes to the fallback lookup, so unknown categories still get
                    // an icon instead of an error.
                    return GetResourceIdForUnhandledCategory(category, size);

            }

        }

        private static int GetResourceIdForUnhandledCategory(string category, IconSize size)
        {
            // Any category ending in "task", such as "Follow-up Task", gets the action icon. It
            // has no small variant, so Small uses the default-size drawable.
            if (category.ToLowerInvariant().EndsWith("task"))
            {
                switch (size)
                {
                    case IconSize.Large:
                        return Resource.Drawable.ic_category_action_large;
                    default:
                        return Resource.Drawable.ic_category_action;
                }
            }

            // Every other category gets the generic icon in the requested size.
            switch (size)
            {
                case IconSize.Large:
                    return Resource.Drawable.ic_category_default_large;
                case IconSize.Small:
                    return Resource.Drawable.ic_category_default_small;
                default:
                    return Resource.Drawable.ic_category_default;
            }
        }

        public static int GetActionIconResourceId(FormActionType actionType)
        {
            switch (actionType)
            {
                case FormActionType.Delete:
                    return Resource.Drawable.ic_action_delete;
                case FormActionType.Email:
                    return Resource.Drawable.ic_action_email;
                case FormActionType.GeoTag:
                    return Resource.Drawable.ic_action_geotag;
                case FormActionType.Print:
                    return Resource.Drawable.ic_action_print;
                case FormActionType.Continue:
                    return Resource.Drawable.ic_action_continue;
                case FormActionType.OfflineInspections:
                // OfflineInspections and any value not listed above share the continue icon.
                default:
                    return Resource.Drawable.ic_action_continue;
            }
        }

        /// <summary>
        /// Attempts to get the height of the mobile statusbar
        /// </summary>
        /// <returns>The height in pixels; otherwise 0 for failure.</returns>
        public static int GetStatusBarHeight()
        {
            try
            {
                var rect = new Rect();
                // Uses the application's current activity. If there is none or it is not an
                // Activity, the exception is swallowed and 0 is returned.
                var activity = VelocityApplication.Current.CurrentActivity as Android.App.Activity;
                activity.Window.DecorView.GetWindowVisibleDisplayFrame(rect);
                // The top of the window's visible frame sits just below the status bar, so its
                // offset gives the bar height in pixels.
                return rect.Top;
            }
            catch
            {
                //Do nothing
            }

            return 0;
        }

        /// <summary>
        /// Returns null for a null context or URI, or if decoding fails. The image is only scaled
        /// down by a power of two, so it is not resized to exactly width by height.
        /// </summary>
        public static Bitmap LoadAndResizeBitmap(Context context, Uri uri, int width, int height)
        {
            if (context == null || uri == null)
            {
                return null;
            }

            Bitmap bitmap = null;

            try
            {
                // Opens the URI through the content resolver, so it works for both content and
                // file URIs as long as the provider allows reading.
                var descriptor = context.ContentResolver.OpenFileDescriptor(uri, "r");
                var imagefileDescriptor = descriptor.FileDescriptor;
                // First pass: with InJustDecodeBounds set, only OutWidth and OutHeight are filled
                // in and no pixels are allocated.
                var options = new BitmapFactory.Options { InJustDecodeBounds = true };
                BitmapFactory.DecodeFileDescriptor(imagefileDescriptor, new Rect(), options);
                // The sample size must be set before the second decode, and InJustDecodeBounds
                // must be cleared, or the second pass would return no bitmap again.
                options.InSampleSize = CalculateInSampleSize(options, width, height);
                options.InJustDecodeBounds = false;

                // Second pass: decodes the real pixels, downsampled, from the same file
                // descriptor.
                bitmap = BitmapFactory.DecodeFileDescriptor(imagefileDescriptor, new Rect(), options);
                descriptor.Close();
            }
            catch (Exception exception)
            {
                // On failure the error is logged with the URI, the bitmap stays null, and the
                // rotation step below is skipped.
                ApplicationUsage.RecordError(exception, "Failed to load and resize image", uri.ToString());
            }

            Orientation orientation;
            // TryGetOrientation returns true in every path, so any decoded bitmap goes through the
            // switch.
            if (bitmap != null && TryGetOrientation(context, uri, out orientation))
            {
                switch (orientation)
                {
                    // Mirrored, transposed and unknown orientations are left as decoded, without
                    // rotation.
                    case Orientation.Normal:
                    case Orientation.FlipHorizontal:
                    case Orientation.FlipVertical:
                    case Orientation.Transpose:
                    case Orientation.Transverse:
                    case Orientation.Undefined:
                        break;
                    case Orientation.Rotate180:
                        bitmap = RotateBitmap(bitmap, 180);
                        break;
                    case Orientation.Rotate270:
                        bitmap = RotateBitmap(bitmap, 270);
                        break;
                    // Rotate90, and any value not listed above, reaches this branch and is turned
                    // 90 degrees.
                    default:
                        bitmap = RotateBitmap(bitmap, 90);
                        break;
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Returns the largest power of two for which both halved dimensions, divided by it, stay
        /// above the requested size. For example, 4000x3000 with a request of 1000x750 gives halves
        /// of 2000 and 1500. The loop goes to 2 and stops because 1500/2 is not above 750, so it
        /// returns 2.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int requestedWidth, int requestedHeight)
        {
            var height = options.OutHeight;
            var width = options.OutWidth;
            // Starts at 1, meaning no downsampling. Images already within the requested size keep
            // 1.
            double inSampleSize = 1;

            if (height > requestedHeight || width > requestedWidth)
            {
                int halfHeight = height / 2;
                int halfWidth = width / 2;

                // Calculate the largest inSampleSize value that is a power of 2 and 
                // keeps both height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > requestedHeight && (halfWidth / inSampleSize) > requestedWidth)
                {
                    inSampleSize *= 2;
                }
            }

            // The value only ever doubles from 1, so converting to int loses nothing.
            return (int)inSampleSize;
        }

        /// <summary>
        /// Reads the EXIF orientation from the URI path first. If that fails or gives Undefined, it
        /// asks MediaStore instead.
        /// </summary>
        private static bool TryGetOrientation(Context context, Uri uri, out Orientation orientation)
        {
            orientation = Orientation.Undefined;

            try
            {
                // uri.Path only points to a real file for file URIs. For content URIs this usually
                // throws, and the empty catch leaves the orientation as Undefined.
                var exifInterface = new ExifInterface(uri.Path);
                orientation = (Orientation)exifInterface.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Undefined);
            }
            catch(Exception exception)
            {
            }

            Orientation exifOrientation;
            // The MediaStore query result is only used when EXIF gave nothing.
            if (orientation == Orientation.Undefined && TryQueryOrientation(context, uri, out exifOrientation))
            {
                orientation = exifOrientation;
            }

            return true;
        }

        private static bool TryQueryOrientation(Context context, Uri uri, out Orientation orientation)
        {
            orientation = Orientation.Undefined;

            ICursor cursor = null;
            try
            {
                // Asks the provider for the MediaStore orientation column, which holds degrees
                // rather than EXIF codes.
                cursor = context.ContentResolver.Query(uri, new String[] { MediaStore.Images.ImageColumns.Orientation }, null, null, null);
                // The value is read only when exactly one row matches. Otherwise the orientation
                // stays Undefined.
                if (cursor.Count == 1)
                {
                    if (cursor.MoveToFirst())
                    {
                        var degrees = cursor.GetInt(0);
                        // Converts 90, 180 and 270 degrees to the matching EXIF rotation values.
                        // Any other number, such as 0, is cast straight to the enum.
                        orientation = degrees == 90 ? Orientation.Rotate90 : degrees == 180 ? Orientation.Rotate180 : degrees == 270 ? Orientation.Rotate270 : (Orientation)degrees;
                    }
                }
            }
            catch(Exception exception)
            {
                orientation = Orientation.Undefined;
            }
            finally
            {
                // The cursor is closed in finally, so it is released even when the query or the
                // read throws.
                if (cursor != null)
                {
                    cursor.Close();
                    cursor = null;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a new rotated bitmap. On failure it returns null, not the unrotated input, so
        /// LoadAndResizeBitmap then returns null as well.
        /// </summary>
        private static Bitmap RotateBitmap(Bitmap bitmap, int degrees)
        {
            try
            {
                Matrix matrix = new Matrix();
                matrix.PreRotate(degrees);
                // Creating from the full source area with the rotation matrix swaps width and
                // height for 90 and 270 degrees.
                bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, false);
                matrix.Dispose();
                matrix = null;
            }
            catch (Exception exception)
            {
                ApplicationUsage.RecordError(exception, "Failed to rotate image");
                bitmap = null;
            }

            return bitmap;
        }

        /// <summary>
        /// Resolves document URIs by provider, non-document content URIs through the _data column,
        /// and file URIs directly. Other schemes, unknown providers and failures give null.
        /// </summary>
        public static string GetFilePath(Context context, Uri uri)
        {
            if (context == null || uri == null)
            {
                return null;
            }

            string filePath = null;
            try
            {
                if (DocumentsContract.IsDocumentUri(context, uri))
                {
                    var documentId = DocumentsContract.GetDocumentId(uri);
                    // The URI's authority decides how the document id is read.
                    var storageType = GetStorageType(uri);

                    switch (storageType)
                    {
                        case StorageType.ExternalStorageDocument:
                            {
                                // External storage ids look like "primary:DCIM/a.jpg". Only the
                                // primary volume is mapped, giving the external storage root plus
                                // "/DCIM/a.jpg". Other volumes leave the path null.
                                if (!string.IsNullOrEmpty(documentId) && documentId.Contains(":"))
                                {
                                    var segments = documentId.Split(':');
                                    if (segments != null && segments.Length > 1 && segments[0].Equals("primary", StringComparison.OrdinalIgnoreCase))
                                    {
                                        filePath = Android.OS.Environment.ExternalStorageDirectory.Path + "/" + segments[1];
                                    }
                                }

                                break;
                            }

                        //Photos Apps
                        case StorageType.MediaDocument:
                            {
                                // Media ids look like "image:42", a media type and a row id.
                                if (!string.IsNullOrEmpty(documentId) && documentId.Contains(":"))
                                {
                                    var segments = documentId.Split(':');

                                    if (segments != null && segments.Length > 1)
                                    {
                                        var type = segments[0];
                                        Uri contentUri = null;

                                        // A type other than image, video or audio leaves
                                        // contentUri null for the query below.
                                        if (type.Equals("image", StringComparison.OrdinalIgnoreCase))
                                        {
                                            contentUri = MediaStore.Images.Media.ExternalContentUri;
                                        }
                                        else if (type.Equals("video", StringComparison.OrdinalIgnoreCase))
                                        {
                                            contentUri = MediaStore.Video.Media.ExternalContentUri;
                                        }
                                        else if (type.Equals("audio", StringComparison.OrdinalIgnoreCase))
                                        {
                                            contentUri = MediaStore.Audio.Media.ExternalContentUri;
                                        }

                                        // Looks up the row whose _id equals the id part, for
                                        // example 42, in the matching media table.
                                        filePath = GetPathFromColumn(context, contentUri, "_id =? ", new String[] { segments[1] });
                                    }
                                }

                                break;
                            }

                        //Downloads documents
                        case StorageType.DownloadsDocument:
                            {
                                // The downloads document id is parsed as a number. A non-numeric
                                // id throws, is logged by the catch below, and gives null.
                                var contentUri = ContentUris.WithAppendedId(
                                    Android.Net.Uri.Parse("content://downloads/public_downloads"), long.Parse(documentId));
                                filePath = GetPathFromColumn(context, contentUri, null, null);

                                break;
                            }
                    }
                }
                else if (uri.Scheme.Equals("content", StringComparison.OrdinalIgnoreCase))
                {
                    // Plain content URIs are queried directly for their data column.
                    return GetPathFromColumn(context, uri, null, null);
                }
                else if (uri.Scheme.Equals("file", StringComparison.OrdinalIgnoreCase))
                {
                    // File URIs already carry the file system path.
                    return uri.Path;
                }
            }
            catch(Exception exception)
            {
                // Any exception during lookup, including one from GetPathFromColumn, is logged
                // with the URI path, and the method returns null.
                ApplicationUsage.RecordError(exception, "Failed to determine file path", uri.Path);
            }

            return filePath;
        }

        /// <summary>
        /// Returns the _data value of the first matching row, or null when nothing matches. It has
        /// no catch, so query errors reach the caller.
        /// </summary>
        private static string GetPathFromColumn(Context context, Uri uri, String selection, String[] selectionArgs)
        {
            string filePath = null;
            ICursor cursor = null;
            var DataColumnName = "_data";
            var DisplayNameColumnName = "_display_name";
            // The display name column is requested but never read. Only the data column is
            // returned.
            var columns = new String[] { DataColumnName, DisplayNameColumnName };

            try
            {
                cursor = context.ContentResolver.Query(uri, columns, selection, selectionArgs, null);

                if (cursor != null && cursor.MoveToFirst())
                {
                    // Throws if the provider has no _data column. That exception goes to
                    // GetFilePath, which logs it.
                    var index = cursor.GetColumnIndexOrThrow(DataColumnName);
                    filePath = cursor.GetString(index);
                }
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                }
            }

            return filePath;
        }



        /// <summary>
        /// Maps the standard Android document provider authorities to the three supported storage
        /// types. Anything else is Unknown, which GetFilePath does not handle.
        /// </summary>
        private static StorageType GetStorageType(Uri uri)
        {
            switch (uri.Authority)
            {
                case "com.android.externalstorage.documents":
                    return StorageType.ExternalStorageDocument;
                case "com.android.providers.downloads.documents":
                    return StorageType.DownloadsDocument;
                case "com.android.providers.media.documents":
                    return StorageType.MediaDocument;
                default:
                    return StorageType.Unknown;
            }
        }

        private enum StorageType
        {
            Unknown = 0,
            ExternalStorageDocument,
            DownloadsDocument,
            MediaDocument,
        }
    }
}
