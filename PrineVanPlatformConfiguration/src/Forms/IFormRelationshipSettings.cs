/*
 * Relationship settings name the related entity, give minimum and maximum counts as nullable
 * integer expressions, and hold lookup and view descriptions.
 */
namespace PrineVan.Platform.Configuration.Forms
{
    public interface IFormRelationshipSettings : IContainerSettings
    {
        string EntityName { get; }
        IConfigurationExpression<int?> Minimum { get; }
        IConfigurationExpression<int?> Maximum { get; }
        IFormRelationshipLookup Lookup { get; }
        IFormRelationshipView View { get; }
    }
}
