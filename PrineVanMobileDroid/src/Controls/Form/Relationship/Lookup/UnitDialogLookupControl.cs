/*
 * Provides the dialog lookup for unit entities: the adapter supplies the choices, each unit is
 * shown by its Symbol, and the form value is the collection of UnitCode strings. Selections are
 * sorted by Symbol before the base handling, so the base handler receives them in display order.
 */
using Android.Content;
using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using PrineVan.Mobile.Droid.Fragments.Form.Relationship;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    public class UnitDialogLookupControl : DialogLookupControl<UnitEntity>
    {
        public UnitDialogLookupControl(Context context, IContainer config) : base(context, config)
        {
        }

        protected override ILookupAdapter<UnitEntity> CreateLookupAdapter(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            return new UnitAdapter(this.Context, lookup, configContext);
        }

        protected override string GetItemText(UnitEntity item)
        {
            return item.Symbol;
        }

        protected override RelationshipLookupDialogFragment<UnitEntity> CreateRelationshipLookupDialogFragment(out string tag)
        {
			tag = PrineVan.Mobile.Droid.Fragments.Form.Relationship.UnitLookupDialogFragment.TAG;
			// Multi-select is allowed unless MaximumItems is set to 1 or less, and no maximum
			// means many choices.
			return new UnitLookupDialogFragment(ContainerTitle, LookupAdapter.Items, SelectedItems, !MaximumItems.HasValue || MaximumItems.Value > 1, OnItemsSelected);
        }

        protected override TVariableType GetValue<TVariableType>()
        {
			if (SelectedItems != null && SelectedItems.Any())
			{
				var ids = SelectedItems.Select(i =>  i.UnitCode);
				// A null or empty selection returns default(TVariableType). Otherwise the
				// UnitCodes, not the displayed Symbols, are converted.
				return DataConversionUtilities.FromTextCollection<TVariableType>(ids);
			}

            return default(TVariableType);
        }

        protected override void SetValue<TVariableType>(TVariableType value)
        {
            var codes = DataConversionUtilities.ToTextCollection(value, Enumerable.Empty<string>()).ToList();
            // Matches by UnitCode, the same key GetValue writes, so a value that is read and set
            // back selects the same units again.
            SelectedItems = Repository.GetCollection<UnitEntity>(new EntityPredicateExpression<UnitEntity>(i => codes.Contains(i.UnitCode)));
        }

		protected override void OnItemsSelected (IEnumerable<UnitEntity> items)
		{
			base.OnItemsSelected(items.OrderBy(i => i.Symbol));
		}
    }
}
