/*
 * Prompt looks; Normal is another name for Native, and both are 0, so a switch cannot list both.
 */
namespace PrineVan.Mobile.Core.UI.Prompt
{
    public enum PromptStyle
    {
        Native,
        Transparent,
        Warning,
        Error,
        Toast,
        Info,

        Normal = Native
    }
}
