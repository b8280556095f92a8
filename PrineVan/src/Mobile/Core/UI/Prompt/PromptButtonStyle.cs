/*
 * Button styles; Ok is another name for Standard, and both are 0, so a switch cannot list both.
 */
namespace PrineVan.Mobile.Core.UI.Prompt
{
    public enum PromptButtonStyle
    {
        Standard,
        Destroy,
        Cancel,

        Ok = Standard
    }
}
