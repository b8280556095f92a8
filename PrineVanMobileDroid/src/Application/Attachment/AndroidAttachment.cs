/*
 * Wraps a stored attachment entity as an Android attachment, deriving its content URI, type and
 * display name from the entity's fields. The URI is resolved on first read and then cached. A path
 * tagged with the URI path type is parsed directly; any other path is turned into a content URI
 * through the app's FileProvider authority. Deleting only flags the entity inactive and dirty and
 * saves it, so the row and file stay readable until a later sync removes them.
 */
using System;

using Android.Net;

using PrineVan.Mobile.Core.Storage.Orm.Entity;

using Uri = Android.Net.Uri;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    public class AndroidAttachment : BaseAndroidAttachment
    {
        protected AttachmentEntity Attachment { get; private set; }

        /// <summary>
        /// Cached result of GetUri, null until the first read; while GetUri keeps returning null
        /// (no path or an error), every read of Uri tries again.
        /// </summary>
        private Uri uri;

        public override Uri Uri
        {
            get
            {
                if (uri == null)
                {
                    uri = GetUri();
                }

                return uri;
            }
        }

        public override AttachmentType AttachmentType
        {
            get { return GetAttachmentType(); }
        }

        public override string DisplayName
        {
            get { return GetDisplayName(); }
        }

        /// <summary>
        /// A null entity is rejected here, so the other members can dereference Attachment without
        /// their own checks.
        /// </summary>
        public AndroidAttachment(AttachmentEntity attachment)
        {
            if (attachment == null)
            {
                throw new ArgumentNullException(nameof(attachment));
            }

            Attachment = attachment;
            uri = null;
        }

        public override bool TryDelete()
        {
            // mark the entity for deletion, it will be removed during next sync
            // the file will remain available if requested until the next sync
            Attachment.EditActive = false;
            Attachment.Dirty = true;

           // The result is the entity's Save result, so false means the save failed even though
           // EditActive and Dirty were already changed on the in-memory entity.
           return Attachment.Save();
        }

        #region Path Interaction

        private Uri GetUri()
        {
            // An empty path returns null without recording an error.
            if (Attachment == null || string.IsNullOrEmpty(Attachment.FilePath))
            {
                return null;
            }

            Uri uri = null;

            try
            {
                // we wrap the filepath in a java.io.file so we can call FromFile,
                // which prevents the URI from being encoded

                switch (Attachment.FilePathType)
                {
                    // Paths stored with this type are already full URI strings, so they are parsed
                    // as they stand.
                    case AndroidAttachmentProvider.ANDROID_FILEPATHTYPE_URI:
                        uri = Uri.Parse(Attachment.FilePath);
                        break;

                    // Any other type, including null, is treated as a plain file path;
                    // GetUriForFile throws for a file outside the paths the provider shares, which
                    // ends in the catch below.
                    default:
                        var file = new Java.IO.File(Attachment.FilePath);
                        uri = Android.Support.V4.Content.FileProvider.GetUriForFile(Android.App.Application.Context, AndroidFileProvider.FileProviderAuthority, file);
                        break;
                }


            }
            catch (Exception e)
            {
                // The failure is recorded with the path and swallowed, so callers only see a null
                // Uri.
                Core.Usage.ApplicationUsage.RecordError(e, "Failed to get URI for attachment", Attachment.FilePath);

                uri = null;
            }

            return uri;
        }

        #endregion

        #region Utility Methods

        private AttachmentType GetAttachmentType()
        {
            // Only the exact string "Image" yields Image; any other value, including null, falls
            // back to Document.
            switch (Attachment.AttachmentType)
            {
                case "Document":
                    return AttachmentType.Document;
                case "Image":
                    return AttachmentType.Image;

                default:
                    return AttachmentType.Document;
            }
        }

        private string GetDisplayName()
        {
            return Attachment.FileName;
        }

        #endregion
    }
}
