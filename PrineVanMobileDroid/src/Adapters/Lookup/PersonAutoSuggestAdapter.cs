/*
 * Feeds person suggestions to an auto-suggest list. Archived people are always excluded, and the
 * list narrows by a case-insensitive substring match on DisplayName as the user types. Typed text
 * resolves to a person id only when exactly one person in Items has that display name, ignoring
 * case.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Droid.Adapters.Lookup.AutoSuggest;
using PrineVan.Mobile.Droid.Adapters.ViewHolders;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
	public class PersonAutoSuggestAdapter : BaseAutoSuggestRecyclerViewLookupAdapter<PersonEntity>
	{
		public PersonAutoSuggestAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext)
			: base(context, lookup, configContext) { }

		protected override BaseRecyclerViewViewHolder<PersonEntity> CreateViewHolder(View view)
		{
			return new PersonViewHolder(view);
		}

		protected override IEnumerable<IEntityPredicateExpression> GetStaticFilters(IConfigurationContext configContext)
		{
			return new[]
			{
				new EntityPredicateExpression<PersonEntity>(
					p => !p.Archived)
			};
		}

		protected override IEnumerable<IEntityPredicateExpression> GetAutoSuggestFilters(string textFilter)
		{
			// Null or empty text adds no extra suggestion filter.
			if (string.IsNullOrEmpty(textFilter)) return null;

			return new[]
			{
				new EntityPredicateExpression<PersonEntity>(
					p => p.DisplayName.ToLower().Contains(textFilter.ToLower()))
			};
		}

		protected override string GetEntityId(PersonEntity entity)
		{
			return entity?.PersonId.ToString();
		}

		protected override bool TryExactMatchEntityByTextSuggestion(string suggestion, out string id)
		{
			var exactMatches = Items.Where(p => p.DisplayName.ToLower().Equals(suggestion.ToLower()));

			// Example: two people both named "Sam Lee" give a count of 2, so no id is chosen and
			// false is returned. A single match returns its PersonId as text.
			if (exactMatches.Count() == 1)
			{
				id = exactMatches.First().PersonId.ToString();

				return true;
			}

			id = null;

			return false;
		}
	}
}
