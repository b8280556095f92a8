/*
 * Holds one process-wide attachment provider that the app can replace, and forwards binary lookups
 * to it. When none has been set, lookups fail with null data, and the getter hands out the shared
 * empty provider instead.
 */
namespace PrineVan.Mobile.Core.Attachment
{
    public static class ApplicationAttachmentProvider
    {
        private static IAttachmentProvider defaultProvider;
        
        public static IAttachmentProvider DefaultProvider
        {
            get {
                return defaultProvider ?? EmptyApplicationAttachmentProvider.Instance;
            }
            set{
                defaultProvider = value;
            }
        }
        
        public static bool TryGetAttachmentBinary(string filePath, string filePathType, out byte[] data)
        {
            if (defaultProvider != null)
            {
                return defaultProvider.TryGetAttachmentBinary(filePath, filePathType, out data);
            }
            data = null;
            return false;
        }
    }
}
