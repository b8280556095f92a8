/*
 * Internal contract that supplies a control's padding as a SimplePadding.
 */
namespace PrineVan.Mobile.Droid.Controls.Form
{
    internal interface IPaddingProvider
    {
        SimplePadding GetPadding();
    }
}
