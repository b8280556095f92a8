// Stand-in for the Android framework: Android.Net connectivity manager, networks and requests.
using System.Collections.Generic;
using System.Linq;

namespace Android.Net
{
    public enum NetCapability
    {
        Internet = 12
    }

    public enum TransportType
    {
        Cellular = 0,
        Wifi = 1,
        Ethernet = 3
    }

    /// <summary>A network the device has; it carries its transports and capabilities.</summary>
    public class Network : Java.Lang.Object
    {
        internal NetworkCapabilities Capabilities { get; set; } = new NetworkCapabilities();
    }

    public class NetworkCapabilities : Java.Lang.Object
    {
        internal readonly HashSet<TransportType> Transports = new HashSet<TransportType>();
        internal readonly HashSet<NetCapability> Capabilities = new HashSet<NetCapability>();

        public virtual bool HasCapability(NetCapability capability)
        {
            return Capabilities.Contains(capability);
        }

        public virtual bool HasTransport(TransportType transportType)
        {
            return Transports.Contains(transportType);
        }
    }

    public class NetworkRequest : Java.Lang.Object
    {
        internal readonly HashSet<TransportType> Transports = new HashSet<TransportType>();

        public class Builder : Java.Lang.Object
        {
            private readonly NetworkRequest request = new NetworkRequest();

            public virtual Builder AddTransportType(TransportType transportType)
            {
                request.Transports.Add(transportType);
                return this;
            }

            public virtual NetworkRequest Build()
            {
                NetworkRequest built = new NetworkRequest();
                built.Transports.UnionWith(request.Transports);
                return built;
            }
        }
    }

    /// <summary>The networks the device has, and the callbacks registered for network changes.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        internal readonly List<Network> Networks = new List<Network>();
        internal readonly List<KeyValuePair<NetworkRequest, NetworkCallback>> Callbacks = new List<KeyValuePair<NetworkRequest, NetworkCallback>>();

        public virtual Network[] GetAllNetworks()
        {
            lock (Networks)
            {
                return Networks.ToArray();
            }
        }

        public virtual NetworkCapabilities GetNetworkCapabilities(Network network)
        {
            // This is the network's own capabilities object, not a copy as in Android, and a null
            // network gives null.
            return network?.Capabilities;
        }

        /// <summary>
        /// This only records the request and callback. Unlike Android, no OnAvailable call is made
        /// for networks that already match; callbacks hear only of networks added by a later
        /// SetNetwork.
        /// </summary>
        public virtual void RegisterNetworkCallback(NetworkRequest request, NetworkCallback networkCallback)
        {
            lock (Callbacks)
            {
                Callbacks.Add(new KeyValuePair<NetworkRequest, NetworkCallback>(request, networkCallback));
            }
        }

        /// <summary>True when a network has internet.</summary>
        internal bool Connected
        {
            get
            {
                lock (Networks)
                {
                    return Networks.Exists(n => n.Capabilities.HasCapability(NetCapability.Internet));
                }
            }
        }

        /// <summary>
        /// The device's networks change: one network with internet per transport (none without
        /// transports). Callbacks whose request takes a new network's transport hear of it on a
        /// worker thread.
        /// </summary>
        internal void SetNetwork(params TransportType[] transports)
        {
            List<Network> networks = new List<Network>();
            foreach (TransportType transport in transports)
            {
                Network network = new Network();
                network.Capabilities.Transports.Add(transport);
                network.Capabilities.Capabilities.Add(NetCapability.Internet);
                networks.Add(network);
            }
            lock (Networks)
            {
                Networks.Clear();
                Networks.AddRange(networks);
            }
            lock (Callbacks)
            {
                foreach (Network network in networks)
                {
                    foreach (KeyValuePair<NetworkRequest, NetworkCallback> callback in Callbacks.Where(c => c.Key.Transports.Count == 0 || c.Key.Transports.Overlaps(network.Capabilities.Transports)))
                    {
                        // Networks dropped by SetNetwork are never reported, since this callback
                        // has no OnLost as Android's does.
                        System.Threading.ThreadPool.QueueUserWorkItem(state => callback.Value.OnAvailable(network));
                    }
                }
            }
        }

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network)
            {
            }
        }
    }
}
