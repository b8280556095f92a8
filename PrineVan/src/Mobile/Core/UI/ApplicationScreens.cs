/*
 * Defines fixed English screen names as compile-time constants, so callers use these strings
 * directly with no lookup.
 */
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.I18n;

namespace PrineVan.Mobile.Core.UI
{
	/// <summary>
	///  Used to retrieve screen titles for usage 
	/// </summary>
	public class ApplicationScreens
	{
		#region General Screen Strings
		/// <summary>
		/// Being const, these values are copied into calling code at compile time, so changing one
		/// means rebuilding its callers.
		/// </summary>
		public const string HOME_SCREEN = "Home";
		public const string HISTORY_SCREEN = "History";
		public const string MYTEMPPLATE_SCREEN = "My Template";
		public const string SETTINGS_SCREEN = "Settings";
		public const string MORE_SCREEN = "More";
		public const string SUPPORT_SCREEN = "Support";
		public const string FEEDBACK_SCREEN = "Feedback";
		#endregion
	}
}
