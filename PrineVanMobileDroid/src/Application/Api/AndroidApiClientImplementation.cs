/*
 * Android settings for the API client: HTTP requests use the platform's native handler, and the
 * product is identified by a fixed name and a version from the application's properties.
 */
using System.Net.Http;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Hub.Api;

namespace PrineVan.Mobile.Droid.Application.Api
{
	public class AndroidApiClientImplementation : ApiClientImplementationBase
	{
		public AndroidApiClientImplementation (AndroidApplication.VelocityApplication application) : base (application)
		{}

		public override HttpClient CreateHtpClient ()
		{
            return  new HttpClient(new Xamarin.Android.Net.AndroidClientHandler());
		}

		public override string GetProductName ()
		{
			return "MobileEHS-Android";
		}

		public override string GetProductVersion ()
		{
			// If the property is absent, an empty string is returned.
			return Application.Properties.GetTextValue ("ApplicationVersion", string.Empty);
		}
	}
}
