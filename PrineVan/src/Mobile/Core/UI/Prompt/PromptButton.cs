using System;

using PrineVan.Mobile.Core.I18n;

namespace PrineVan.Mobile.Core.UI.Prompt
{
	public class PromptButton : IDisposable
	{
		public delegate void ClickedEvent();

		/// <summary>
		/// Public delegate field; assigning it replaces any earlier handler rather than adding to
		/// it.
		/// </summary>
		public ClickedEvent ButtonClicked;

		public string ButtonText { get; private set; }
		
		public PromptButtonStyle Style { get; private set; }

		public static PromptButton CreateButton(string text, PromptButtonStyle buttonStyle = PromptButtonStyle.Standard)
		{
			return new PromptButton(text, buttonStyle);
		}

		/// <summary>
		/// Returns an Ok PromptButton with a default action of doing
		/// nothing.  Simply assigning the ButtonClicked event will
		/// override the default action.
		/// </summary>
		/// <param name="text">Optional parameter to provide a string resource to override the
		/// string resource "Ok".</param>
		/// <param name="buttonStyle"></param>
		/// <returns></returns>
		public static PromptButton CreateOkButton(string text = null, PromptButtonStyle buttonStyle = PromptButtonStyle.Standard)
		{
			if (text == null)
			{
				// Uses the localized "Ok" only when no text is given; an empty string is kept as
				// is.
				text = ApplicationStringProvider.DefaultProvider.GetString("Ok");
			}
			return new PromptButton(text, buttonStyle)
			{
				ButtonClicked = () =>
				{
					// supply an empty action as the default
				}
			};
		}

		protected PromptButton(string text, PromptButtonStyle buttonStyle = PromptButtonStyle.Standard)
		{
			this.ButtonText = text;
			this.Style = buttonStyle;
		}

		public void Dispose()
		{
			// Detaches the handler so the button no longer holds the action's captured objects.
			this.ButtonClicked = null;
		}
	}
}
