/*
 * Reverses an encryptor: takes the encrypted string with its parameters and encryption data, and
 * reports success as a bool, with the result in data.
 */
namespace PrineVan.Mobile.Core.Security
{
    public interface IDataDecryptor<TDataType, TParameters, TEncyptionData>
    {
        bool TryDecryptData(string encryptedString, TParameters parameters, TEncyptionData encyptionData,
            out TDataType data);
    }
}
