// Stand-in for the Android framework: Xamarin.Android.Net HTTP handler, the plain .NET handler here.
using System.Net.Http;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : HttpClientHandler
    {
    }
}
