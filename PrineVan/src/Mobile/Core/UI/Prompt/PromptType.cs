/*
 * The set of buttons a prompt offers; YesNo is 0, so it is the default.
 */
namespace PrineVan.Mobile.Core.UI.Prompt
{
    public enum PromptType
    {
        YesNo = 0,
        YesNoCancel,
        Ok,
        ApplyCancel
    }
}
