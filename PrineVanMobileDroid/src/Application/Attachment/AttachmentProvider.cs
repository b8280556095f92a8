/*
 * Reads an attachment's full contents into a byte array and picks how to open the path by its path
 * type. URI-typed paths are read through the content resolver; any other type, including null, is
 * opened as a local file path. Errors are recorded and reported as false with null data.
 */
using System;
using System.IO;

using Android.App;
using Android.Net;

using PrineVan.Mobile.Core.Attachment;
using PrineVan.Mobile.Core.Usage;

using Uri = Android.Net.Uri;

namespace PrineVan.Mobile.Droid.Application.Attachment
{
    public class AttachmentProvider : IAttachmentProvider
    {
        public AttachmentProvider()
        {
        }

        public bool TryGetAttachmentBinary(string filePath, string filePathType, out byte[] data)
        {
            data = null;

            try
            {
                switch (filePathType)
                {
                    case AndroidAttachmentProvider.ANDROID_FILEPATHTYPE_URI:
                        data = GetAttachmentBinaryFromUriString(filePath);
                        break;

                    default:
                        data = GetAttachmentBinaryForLegacyFilePathType(filePath);
                        break;
                }
                
            }
            catch (Exception e)
            {
                ApplicationUsage.RecordError(e, "AttachmentProvider");
                data = null;
            }

            // An empty file yields an empty array, which still counts as success; only a null
            // result counts as failure.
            return data != null;
        }

        private byte[] GetAttachmentBinaryFromUriString(string uriString)
        {
            var contentResolver = global::Android.App.Application.Context.ContentResolver;
            var uri = Uri.Parse(uriString);

            // If the resolver or the parsed URI is null, null comes back, and
            // TryGetAttachmentBinary reports false without an error record.
            if (contentResolver != null && uri != null)
            {
                using (var stream = contentResolver.OpenInputStream(uri))
                using (var ms = new MemoryStream())
                {
                    // The whole stream is buffered in memory, so the array is as large as the
                    // attachment.
                    stream.CopyTo(ms);

                    return ms.ToArray();

                }
            }

            return null;
        }

        private byte[] GetAttachmentBinaryForLegacyFilePathType(string filePath)
        {
            // StreamReader is used only to open the file; the bytes are copied from its
            // BaseStream, so no text decoding happens.
            using (var reader = new StreamReader(filePath))
            using (var ms = new MemoryStream())
            {
                reader.BaseStream.CopyTo(ms);

                return ms.ToArray();
            }
        }
    }
}
