/*
 * An action container whose settings give its category, argument and action type.
 */
namespace PrineVan.Platform.Configuration.Forms
{
    public interface IFormAction : IContainer
    {
        IFormActionSettings Settings { get; }
    }
}
