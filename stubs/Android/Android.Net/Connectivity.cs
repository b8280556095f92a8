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
            return network?.Capabilities;
        }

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
        /// The device's network changes: one network with internet over the transports, or none.
        /// Callbacks whose request takes one of its transports hear of a new network on a worker thread.
        /// </summary>
        internal void SetNetwork(params TransportType[] transports)
        {
            Network network = null;
            if (transports.Length > 0)
            {
                network = new Network();
                network.Capabilities.Transports.UnionWith(transports);
                network.Capabilities.Capabilities.Add(NetCapability.Internet);
            }
            lock (Networks)
            {
                Networks.Clear();
                if (network != null)
                {
                    Networks.Add(network);
                }
            }
            if (network == null)
            {
                return;
            }
            lock (Callbacks)
            {
                foreach (KeyValuePair<NetworkRequest, NetworkCallback> callback in Callbacks.Where(c => c.Key.Transports.Count == 0 || c.Key.Transports.Overlaps(transports)))
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(state => callback.Value.OnAvailable(network));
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
