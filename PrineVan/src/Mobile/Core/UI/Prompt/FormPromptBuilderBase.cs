/*
 * Checks prompt requests and passes them to a platform-specific factory that subclasses supply,
 * and can also turn a prompt into an awaitable result. BuildFormPrompt validates the buttons and
 * then calls BuildFormPromptForPlatform. WaitForPromptInputAsync builds a native prompt with no
 * buttons. WaitForInput then adds localized buttons for the prompt type, and each button's action
 * completes a shared TaskCompletionSource, which is awaited after the prompt is displayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using PrineVan.Mobile.Core.I18n;

namespace PrineVan.Mobile.Core.UI.Prompt
{
	public abstract class FormPromptBuilderBase
	{
		protected abstract IFormPrompt BuildFormPromptForPlatform<TMessage>(string title, TMessage message, IEnumerable<PromptButton> promptButtons, PromptStyle promptStyle);

		public IFormPrompt BuildFormPrompt<TMessage>(string title, TMessage message, IEnumerable<PromptButton> promptButtons, PromptStyle promptStyle = PromptStyle.Native)
		{
			// Toast prompts skip the check, so they may carry any number of buttons, or none.
			if (promptStyle != PromptStyle.Toast)
			{
				// A null list is rejected before Count() runs; 4 buttons fail the > 3 test, and 0
				// buttons fail the < 1 test.
				if (promptButtons == null || promptButtons.Count() > 3 || promptButtons.Count() < 1)
				{
					throw new ArgumentOutOfRangeException("FormPrompt only supports 1 - 3 buttons");
				}
			}
			return BuildFormPromptForPlatform(title, message, promptButtons, promptStyle);
		}

		public virtual async Task<PromptResult> WaitForPromptInputAsync<TMessage>(string title, TMessage message, PromptType typeOfPrompt)
		{
			// Passes null buttons straight to the factory, bypassing the 1-3 check; the buttons
			// are added afterwards in WaitForInput.
			var formPrompt = BuildFormPromptForPlatform(title, message, null, PromptStyle.Native);

			return await WaitForInput(formPrompt, typeOfPrompt);
		}

		protected virtual async Task<PromptResult> WaitForInput(IFormPrompt promptView, PromptType typeOfPrompt)
		{
			TaskCompletionSource<PromptResult> asyncResult = new TaskCompletionSource<PromptResult>();
			switch (typeOfPrompt)
			{
				case PromptType.Ok:
					promptView.AddButton(ApplicationStringProvider.GetString("Ok"), () => { asyncResult.SetResult(PromptResult.Ok); });
					break;
				case PromptType.YesNo:
					promptView.AddButton(ApplicationStringProvider.GetString("Yes"), () => { asyncResult.SetResult(PromptResult.Yes); });
					promptView.AddButton(ApplicationStringProvider.GetString("No"), () => { asyncResult.SetResult(PromptResult.No); });
					break;
				case PromptType.YesNoCancel:
					promptView.AddButton(ApplicationStringProvider.GetString("Yes"), () => { asyncResult.SetResult(PromptResult.Yes); });
					promptView.AddButton(ApplicationStringProvider.GetString("No"), () => { asyncResult.SetResult(PromptResult.No); });
					promptView.AddButton(ApplicationStringProvider.GetString("Cancel"), () =>
					{
						asyncResult.SetResult(PromptResult.Cancel);
					});
					break;
				case PromptType.ApplyCancel:
					// Apply reports PromptResult.Yes, so callers check for Yes and not for a
					// separate Apply value.
					promptView.AddButton(ApplicationStringProvider.GetString("Apply"), () => { asyncResult.SetResult(PromptResult.Yes); });
					promptView.AddButton(ApplicationStringProvider.GetString("Cancel"), () =>
					{
						asyncResult.SetResult(PromptResult.Cancel);
					});
					break;
				default:
					break;
			}
			promptView.Display();
			// ConfigureAwait(false) means the code after the await does not go back to the context
			// the button press ran on.
			return await asyncResult.Task.ConfigureAwait(false);
		}
	}
}
