namespace PrineVan.Mobile.Core.UI.Container
{
    /// <summary>
    /// A container whose controls form a responder chain of their own.
    /// </summary>
    public interface IResponderContainer
    {
    }
}
