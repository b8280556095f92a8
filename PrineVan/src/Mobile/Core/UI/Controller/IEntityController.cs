/*
 * Controls one entity on screen: validate, save, delete, react to a changed value key and fetch
 * the entity again.
 */
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Core.UI.Controller
{
    public interface IEntityController<TEntity> where TEntity : IEntity, new()
    {
        TEntity Entity { get; }

        /// <summary>
        /// These defaults bind at the call site, so calls through this interface use them even if
        /// an implementation declares others.
        /// </summary>
        bool Validate(bool needsReset = true, bool isSilent = false);

        bool Save(bool explicitSave = true);

        bool Delete();

        void ConsumeValueChange(string key);
        
        void RefetchEntity();
    }
}
