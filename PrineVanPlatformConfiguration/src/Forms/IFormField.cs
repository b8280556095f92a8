/*
 * A field container whose settings give its data type, length and default.
 */
namespace PrineVan.Platform.Configuration.Forms
{
    public interface IFormField : IContainer
    {
        IFormFieldSettings Settings { get; }
    }
}
