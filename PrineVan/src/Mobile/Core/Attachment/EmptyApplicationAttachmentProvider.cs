/*
 * Supplies an attachment provider that never finds anything, handed out through one shared
 * instance that is created on first use.
 */
namespace PrineVan.Mobile.Core.Attachment
{
    public class EmptyApplicationAttachmentProvider : IAttachmentProvider
    {
            private static IAttachmentProvider instance;

        private EmptyApplicationAttachmentProvider()
        {
        }
        
        #region IAttachmentProvider
        /// <summary>
        /// Always reports a miss: data is null and the result is false, whatever path or path type
        /// is passed.
        /// </summary>
        public bool TryGetAttachmentBinary(string filePath, string filePathType, out byte[] data)
        {

            data = null;
            return false;
        }
        #endregion

        public static IAttachmentProvider Instance
        {
            get
            {
                // Created on the first read and reused after that, since the constructor is
                // private.
                if (instance == null)
                {
                    instance = new EmptyApplicationAttachmentProvider();
                }
                return instance;
            }
        }
    }
}
