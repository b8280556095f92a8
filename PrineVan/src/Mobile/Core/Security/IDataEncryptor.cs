/*
 * Turns data into an encrypted string plus encryption data, which TryDecryptData needs alongside
 * the string to recover it.
 */
namespace PrineVan.Mobile.Core.Security
{
    public interface IDataEncryptor<TDataType, TParameters, TEncyptionData>
    {
        bool TryEncryptData(TDataType data, TParameters parameters, out string encryptedString,
            out TEncyptionData encyptionData);
    }
}
