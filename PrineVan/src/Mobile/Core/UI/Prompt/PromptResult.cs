/*
 * The answer a prompt received; Yes is 0, so it is the default.
 */
namespace PrineVan.Mobile.Core.UI.Prompt
{
    public enum PromptResult
    {
        Yes,
        No,
        Cancel,
        Ok
    }
}
