/*
 * A relationship container whose settings describe the related entity and its limits.
 */
namespace PrineVan.Platform.Configuration.Forms
{
    public interface IFormRelationship : IContainer
    {
        IFormRelationshipSettings Settings { get; }
    }
}
