namespace PrineVan.Mobile.Core.UI.Prompt
{
	/// <summary>
	/// Builds the appropriate application specific form prompt per platform.  These form prompts
	/// notify users per the fears of the business logic layer, and gather back any response.  The core
	/// code behind notifies the user, and understands their response without having rely on the 
	/// user interface for the form prompt act accordingly.
	/// Please see <see cref="PrineVan.Mobile.Core.UI.Prompt.FormPromptBuilderBase"/> for a more detailed
	/// explanation of form prompts
	/// </summary>
	public static class ApplicationFormPromptBuilder
	{
		/// <summary>
		/// Retrieves or Sets the appopriate FormPromptBuilder platform constant.  The constant
		/// is a roundabout way to access various FormPromptBuilders created in each platform.
		/// </summary>
		public static FormPromptBuilderBase Builder { get; set; }
	}
}
