/*
 * Resolves localized strings by using the key as a field name on the generated string resource
 * class and reading that resource through Android.
 */
using System;
using Android.Content.Res;
using PrineVan.Mobile.Core.I18n;

namespace PrineVan.Mobile.Droid.Application.I18n
{
	public class AndroidStringProvider : IStringProvider
	{
		protected Resources Resources { get; private set; }

		public string CurrentLanguageCode {
			get {
				return Java.Util.Locale.Default.Language;
			}
		}

		public AndroidStringProvider (Resources resources)
		{
			Resources = resources;
		}

		public string GetString (string key)
		{
			var res = (int)typeof(Resource.String).GetField (key).GetValue (null);
			if (res > 0) {
				return Resources.GetString (res);
			}
			return null;
		}
	}
}
