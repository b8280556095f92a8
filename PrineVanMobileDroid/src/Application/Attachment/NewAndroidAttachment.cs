/*
 * Holds an attachment that has just been picked or captured and has no stored entity yet. The URI,
 * type and display name are fixed at construction and returned unchanged. Nothing is checked, so
 * null values pass straight through to the base class's open and bitmap methods; TryDelete keeps
 * the base version.
 */
using System;

using Android.Content;
using Android.Database;
using Android.Net;
using Android.Provider;

using PrineVan.Mobile.Core.Usage;

using Uri = Android.Net.Uri;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    public class NewAndroidAttachment : BaseAndroidAttachment
    {
        private Uri uri;
        public override Uri Uri
        {
            get => uri;
        }

        private AttachmentType attachmentType;
        public override AttachmentType AttachmentType
        {
            get => attachmentType;
        }

        private string displayName;
        public override string DisplayName
        {
            get => displayName;
        }

        public NewAndroidAttachment(Uri uri, AttachmentType attachmentType, string displayName)
        {
            this.uri = uri;
            this.attachmentType = attachmentType;
            this.displayName = displayName;
        }
    }
}
