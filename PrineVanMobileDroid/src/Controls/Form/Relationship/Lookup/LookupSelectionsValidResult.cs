/*
 * Holds the result of checking lookup selections: a state and the selections judged valid. A null
 * selections argument is stored as an empty sequence, so readers can enumerate it directly.
 */
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
	public class LookupSelectionsValidResult<TEntity> : ILookupSelectionsValidResult<TEntity> where TEntity : class, IEntity, new()
	{
		public LookupSelectionsValidResultState State { get; set; }

		public IEnumerable<TEntity> ValidSelections { get; set; }

		public LookupSelectionsValidResult(LookupSelectionsValidResultState state, IEnumerable<TEntity> validSelections = null)
		{
			State = state;
			ValidSelections = validSelections ?? Enumerable.Empty<TEntity>();
		}
	}
}
