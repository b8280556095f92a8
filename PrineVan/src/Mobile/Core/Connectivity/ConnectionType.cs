/*
 * Network link kinds; Full equals CellularNetwork plus Wifi numerically, 1 + 2 = 3.
 */
namespace PrineVan.Mobile.Core.Connectivity
{
    public enum ConnectionType
    {
        None = 0x0,

        CellularNetwork = 0x1,

        Wifi = 0x2,

        Full = 0x3,

        Ethernet = 0x4,

        MobileData = CellularNetwork,
    }
}
