/*
 * A single process-wide instance that registers itself with the connectivity service for Wi-Fi,
 * cellular and Ethernet networks the first time Instance is read. Whenever a matching network
 * becomes available, it asks the current application to check its connection.
 */
using System;
using Android.Net;
using Android.Runtime;

namespace PrineVan.Mobile.Droid.Application.Network
{
    public sealed class NetworkMonitor : ConnectivityManager.NetworkCallback
    {
        /// <summary>
        /// Creating the instance lazily delays the callback registration until Instance is first
        /// read.
        /// </summary>
        static readonly Lazy<NetworkMonitor> lazy = new Lazy<NetworkMonitor>(() => new NetworkMonitor());

        public static NetworkMonitor Instance { get { return lazy.Value; } }

        readonly NetworkRequest networkRequest;
        NetworkMonitor() : base()
        {
            networkRequest = new NetworkRequest.Builder ()
                               .AddTransportType (TransportType.Wifi)
                               .AddTransportType (TransportType.Cellular)
                               .AddTransportType (TransportType.Ethernet)
                               .Build ();

            global::Android.App.Application.Context
                    .GetSystemService (Android.Content.Context.ConnectivityService)
                    .JavaCast<ConnectivityManager> ().RegisterNetworkCallback (networkRequest, this);
        }


        public override void OnAvailable(Android.Net.Network network)
        {
            base.OnAvailable(network);
            // The null-conditional call does nothing while no application instance exists.
            PrineVan.Mobile.Droid.Application.AndroidApplication.VelocityApplication.Current?.IsConnected();
        }
    }
}
