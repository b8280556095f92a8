/*
 * Finds duplicates of an entity and says whether one can be reused; ICommand uses it for
 * registered commands.
 */
namespace PrineVan.Mobile.Core
{
    using System.Collections.Generic;

    public interface IDuplicateHandler<TEntity>
    {
        bool TryFindAllDuplicates(out IEnumerable<TEntity> duplicates);
        bool CanReuseDuplicate(TEntity duplicate);
    }
}
