using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using PrineVan.Mobile.Droid.Fragments.Form.Relationship;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    /// <summary>
    /// Lookup for agencies, displayed by their Agency name and stored by AgencyId.
    /// </summary>
    public class AgencyDialogLookupControl : DialogLookupControl<AgencyEntity>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup.AgencyDialogLookupControl"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="config">Config.</param>
        public AgencyDialogLookupControl(Context context, IContainer config)
            : base(context, config)
        {
        }

        /// <summary>
        /// Creates the lookup adapter.
        /// </summary>
        /// <returns>The lookup adapter.</returns>
        /// <param name="lookup">Lookup.</param>
        /// <param name="configContext">Config context.</param>
        protected override ILookupAdapter<AgencyEntity> CreateLookupAdapter(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            return new AgencyAdapter(this.Context, lookup, configContext);
        }

        /// <summary>
        /// Gets the item text.
        /// </summary>
        /// <returns>The item text.</returns>
        /// <param name="item">Item.</param>
        protected override string GetItemText(AgencyEntity item)
        {
            return item.Agency;
        }

        /// <summary>
        /// Creates the relationship lookup dialog fragment.
        /// </summary>
        /// <returns>The relationship lookup dialog fragment.</returns>
        protected override RelationshipLookupDialogFragment<AgencyEntity> CreateRelationshipLookupDialogFragment(out string tag)
        {
            tag = AgencyLookupDialogFragment.TAG;
            // Multi-select is allowed unless MaximumItems is set to 1 or less; with no maximum any
            // number can be picked.
            return new AgencyLookupDialogFragment(this.ContainerTitle, this.LookupAdapter.Items, this.SelectedItems, !MaximumItems.HasValue || MaximumItems.Value > 1, this.OnItemsSelected);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>The value.</returns>
        protected override TVariableType GetValue<TVariableType>()
        {
            // With nothing selected the result is default(TVariableType), the same value passed as
            // the fallback to the conversion.
            if (this.SelectedItems != null && this.SelectedItems.Any())
            {
                return DataConversionUtilities.FromIntegerCollection<TVariableType>(this.SelectedItems.Select(i => i.AgencyId), default(TVariableType));
            }

            return default(TVariableType);
        }

        /// <summary>
        /// Sets the value: selects the agencies whose AgencyId is in it.
        /// </summary>
        /// <param name="value">Value.</param>
        protected override void SetValue<TVariableType>(TVariableType value)
        {
            var ids = value.ToIntegerCollection().ToList();
            this.SelectedItems = Repository.GetCollection<AgencyEntity>(new EntityPredicateExpression<AgencyEntity>(i => ids.Contains(i.AgencyId)));
        }

        /// <summary>
        /// Raises the items selected event.
        /// </summary>
        /// <param name="items">Items.</param>
        protected override void OnItemsSelected(IEnumerable<AgencyEntity> items)
        {
            // Selections are ordered by Agency name before the base class handles them, so stored
            // order follows the name, not the order picked.
            base.OnItemsSelected(items.OrderBy(i => i.Agency));
        }
    }
}
