/*
 * Something that can be saved on demand; Save reports success.
 */
namespace PrineVan.Mobile.Core.Data
{
    public interface IExplicitSaveProvider
    {
        bool Save();
    }
}
