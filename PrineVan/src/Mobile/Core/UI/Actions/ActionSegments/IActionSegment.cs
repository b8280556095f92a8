/*
 * One step of an action, carried out by calling Perform.
 */
namespace PrineVan.Mobile.Core.UI.Actions.ActionSegments
{
    public interface IActionSegment
    {
        void Perform();
    }
}
