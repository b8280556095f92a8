// Stand-in for the Android framework: Xamarin.Android.Net HTTP handler, the plain .NET handler over the device's network.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;

namespace Xamarin.Android.Net
{
    /// <summary>Sends requests when the device has a network (else fails as a phone does) and counts those in flight.</summary>
    public class AndroidClientHandler : HttpClientHandler
    {
        private static int inFlight;

        /// <summary>The requests sent and not yet answered.</summary>
        internal static int InFlight => Volatile.Read(ref inFlight);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!((ConnectivityManager)ContextWrapper.SystemServices[Context.ConnectivityService]).Connected)
            {
                throw new HttpRequestException("Unable to resolve host \"" + request.RequestUri?.Host + "\": No address associated with hostname");
            }
            Interlocked.Increment(ref inFlight);
            try
            {
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                Interlocked.Decrement(ref inFlight);
            }
        }
    }
}
