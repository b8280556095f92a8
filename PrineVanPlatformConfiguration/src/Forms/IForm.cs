/*
 * A form is a container that also carries form-level settings.
 */
namespace PrineVan.Platform.Configuration.Forms
{
    public interface IForm : IContainer
    {
        IFormSettings Settings { get; }
    }
}
