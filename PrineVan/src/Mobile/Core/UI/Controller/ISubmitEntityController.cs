/*
 * An entity controller that can also submit, with or without validation first, moving the entity
 * to the given status.
 */
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Core.UI.Controller
{
    public interface ISubmitEntityController<TEntity> : IEntityController<TEntity> where TEntity : IEntity, new()
    {
        bool SubmitEntity(bool needValidation, string nextStatus);

        bool HasDataToSubmit();
    }
}
