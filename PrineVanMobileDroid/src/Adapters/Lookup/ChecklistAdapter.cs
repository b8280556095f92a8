/*
 * Looks up checklists for a form, limited by the module and target workflow entity name given at
 * construction and by the location held in the configuration context. If no location value can be
 * read, the lookup yields nothing. Exists widens the base duplicate check: an unpublished
 * checklist also counts as present when a published one with the same root checklist id is already
 * in Items.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;

namespace PrineVan.Mobile.Droid.Adapters.Lookup
{
	public class ChecklistAdapter : EntityLookupAdapter<ChecklistEntity>
	{
		public const string Key = "ChecklistAdapter";

		public override string AdapterKey
		{
			get
			{
				return Key;
			}
		}

		private IEqualityComparer<ChecklistEntity> equalityComparer;

		public override IEqualityComparer<ChecklistEntity> EqualityComparer
		{
			get
			{
				// The comparer is created on first access and reused afterwards.
				if (equalityComparer == null) equalityComparer = new ChecklistEqualityComparer();

				return equalityComparer;
			}
		}

		protected string ChecklistModule { get; private set; }

		protected string TargetWorkflowEntityName { get; private set; }

		public ChecklistAdapter(Context context, IFormRelationshipLookup lookup, IConfigurationContext configContext,
			string checklistModule, string targetWorkflowEntityName)
			: base(context, lookup, configContext)
		{
			ChecklistModule = checklistModule;
			TargetWorkflowEntityName = targetWorkflowEntityName;
		}

		protected override IEnumerable<ChecklistEntity> PerformLookup(IFormRelationshipLookup lookup, IConfigurationContext configContext)
		{
			// When GetVariableValue returns false, no query runs at all and the result is empty.
			if (configContext.GetVariableValue("Location", "LocationId", out int? locationId))
			{
				return base.PerformLookup(lookup, configContext).FilterChecklistsByLocation(locationId);
			}

			return Enumerable.Empty<ChecklistEntity>();
		}

		protected override IEnumerable<IEntityPredicateExpression> GetStaticFilters(IConfigurationContext configContext)
		{
			return ChecklistEntityUtilities.GetStaticChecklistFilters(ChecklistModule, TargetWorkflowEntityName, true, true, false);
		}

		public override bool Exists(IEnumerable<ChecklistEntity> items, out IEnumerable<ChecklistEntity> existingItems)
		{
			if (base.Exists(items, out existingItems))
			{
				return true;
			}

			// Reached only when the base check found no match. If either collection is null or
			// empty, the method reports false with an empty result.
			if (items?.Any() == true && Items?.Any() == true)
			{
				var newExistingItems = new List<ChecklistEntity>();

				foreach (var item in items)
				{
					if (!item.Published)
					{
						// Example: an unpublished draft whose RootChecklistId is 7 maps to a
						// published item in Items with RootChecklistId 7. Published inputs are
						// never matched in this loop.
						var existingItem = Items.FirstOrDefault(c => c.Published && c.RootChecklistId == item.RootChecklistId);

						if (null != existingItem)
						{
							newExistingItems.Add(existingItem);
						}
					}
				}

				existingItems = newExistingItems;

				return newExistingItems.Any();
			}

			existingItems = Enumerable.Empty<ChecklistEntity>();

			return false;
		}
	}
}
