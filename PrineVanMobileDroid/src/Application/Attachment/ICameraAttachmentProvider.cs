/*
 * Exposes RequestPhoto and a PhotoRequested event for photo capture.
 */
using System;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    public interface ICameraAttachmentProvider
    {
        event EventHandler PhotoRequested;
        void RequestPhoto();
    }
}
