/*
 * Form settings name the entity behind the form and its state names as one string.
 */
namespace PrineVan.Platform.Configuration.Forms
{
    public interface IFormSettings : IContainerSettings
    {
        string EntityName { get; }
        string StateNames { get; }
    }
}
