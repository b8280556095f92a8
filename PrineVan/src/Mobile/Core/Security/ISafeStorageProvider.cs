/*
 * Reads and writes a few secret strings, picked by enum value rather than by free-text key; both
 * calls report success as a bool.
 */
namespace PrineVan.Mobile.Core.Security
{
    public enum SecureDataType
    {
        StorageKey,
        PreviousStorageKey,
        AuthenticationToken
    }

    public interface ISafeStorageProvider
    {
        bool TryGetValue(SecureDataType dataType, out string value);

        bool TrySetValue(SecureDataType datatype, string value);
    }
}
