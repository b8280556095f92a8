/*
 * Supplies a form prompt builder whose prompts do nothing: display, async display and adding
 * buttons are all no-ops, so no button action is ever run.
 */
using System;
using System.Collections.Generic;

namespace PrineVan.Mobile.Core.UI.Prompt
{
	public class EmptyPromptBuilder : FormPromptBuilderBase
	{
		private class EmptyFormPrompt : IFormPrompt
		{
			public void Display()
			{

			}
			public void AddButton(string title, System.Action action)
			{

			}

			public void DisplayAsync()
			{
				
			}
		}

		

		private static FormPromptBuilderBase instance;

		/// <summary>
		/// Retrieves an instance of EmptyPromptBuilder
		/// </summary>
		public static FormPromptBuilderBase Instance
		{
			get
			{
				if (instance == null)
				{
					// Created on first access and then reused for every later call.
					instance = new EmptyPromptBuilder();
				}
				return instance;
			}
		}

		/// <summary>
		/// Private, so the Instance property is the only way to obtain this builder.
		/// </summary>
		private EmptyPromptBuilder()
			: base()
		{
			
		}

		/// <summary>
		/// Ignores every argument; BuildFormPrompt in the base class still applies its button-count
		/// check before reaching this.
		/// </summary>
		protected override IFormPrompt BuildFormPromptForPlatform<TMessage>(string title, TMessage message, IEnumerable<PromptButton> promptButtons, PromptStyle promptStyle)
		{
			return new EmptyFormPrompt();
		}
	}
}
