/*
 * Describes one piece of licensed software: a unique key, the software's name and its license
 * text.
 */
namespace PrineVan.Mobile.Core.Licenses
{
    public interface ILicense
    {
        string UniqueKey { get; }

        string SoftwareName { get; }

        string LicenseText { get; }
    }
}
