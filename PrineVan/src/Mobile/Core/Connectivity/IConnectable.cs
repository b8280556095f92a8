/*
 * Anything that reports the ConnectionType it currently has.
 */
namespace PrineVan.Mobile.Core.Connectivity
{
    using PrineVan.Mobile.Core.Configuration;

    public interface IConnectable
    {
        ConnectionType Connection { get; }
    }
}
