/*
 * Reads attachment bytes for a file path and its path type; false means no data came back.
 */
namespace PrineVan.Mobile.Core.Attachment
{
    public interface IAttachmentProvider
    {
        bool TryGetAttachmentBinary(string filePath, string filePathType, out byte[] data);
    }
}
