/*
 * Requests a file of a given attachment type and offers a FileRequested event.
 */
using System;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    public interface IFileStorageAttachmentProvider
    {
        event EventHandler FileRequested;
        void RequestFile(AttachmentType attachmentType);
    }
}
