/*
 * Kinds of attachment: Image or Document, with Image as the default value.
 */
namespace PrineVan.Mobile.Droid.Application.Attachment
{
    public enum AttachmentType
    {
        Image,
        Document
    }
}
