/*
 * A prompt shown synchronously or asynchronously, with buttons that each run an action.
 */
using System;

namespace PrineVan.Mobile.Core.UI.Prompt
{
    public interface IFormPrompt
    {
        void Display();
        void DisplayAsync();
        void AddButton(string title, Action action);
    }
}
