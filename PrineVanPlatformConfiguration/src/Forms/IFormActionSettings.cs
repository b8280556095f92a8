/*
 * Adds an action's category, argument and FormActionType to a container's keyed expression
 * settings.
 */
using PrineVan.Platform.Configuration;

namespace PrineVan.Platform.Configuration.Forms
{
    public interface IFormActionSettings : IContainerSettings
    {
        string Category { get; }
        string Argument { get; }
        FormActionType FormActionType {get;} 
    }
}
