/*
 * A named check on an entity: Code identifies it, and Validate returns whether the entity passes.
 */
namespace PrineVan.Mobile.Core.Data.Checklist.Validation
{
    public interface IValidationRequirement<TEntity>
    {
        string Code { get; }

        bool Validate(TEntity entity);
    }
}
