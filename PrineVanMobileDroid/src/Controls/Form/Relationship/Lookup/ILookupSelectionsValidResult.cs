/*
 * Outcome of validating lookup selections: a Valid, PartiallyValid or Invalid state plus the
 * selections that passed, for entity classes with a parameterless constructor.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    public enum LookupSelectionsValidResultState
    {
        Valid,
        PartiallyValid,
        Invalid
    }

    public interface ILookupSelectionsValidResult<TEntity> where TEntity : class, IEntity, new()
    {
        LookupSelectionsValidResultState State { get; }
        IEnumerable<TEntity> ValidSelections { get; }
    }
}
