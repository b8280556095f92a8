/*
 * Dialog lookup over list item entities. It builds a ListItemAdapter and shows each item's Item
 * text. It opens ListItemLookupDialogFragment with the adapter's items and the current selection.
 * The selection is converted to and from a collection of ListItemId integers. Picked items are
 * sorted by ListOrder before the base class stores them and updates the text box.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Droid.Adapters.Lookup;
using PrineVan.Mobile.Droid.Fragments.Form.Relationship;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Droid.Controls.Form.Relationship.Lookup
{
    /// <summary>
    /// Control for a list item lookup
    /// </summary>
    public class ListItemDialogLookupControl : DialogLookupControl<ListItemEntity>
    {
        #region Constructors
        /// <summary>
        /// Constructs a new lookup control
        /// </summary>
        /// 
        /// <param name="context"></param>
        /// <param name="config"></param>
        public ListItemDialogLookupControl(Context context, IContainer config)
            : base(context, config)
        {

        }
        #endregion

        #region Initialization Methods
        /// <inheritdoc />
        protected override ILookupAdapter<ListItemEntity> CreateLookupAdapter(IFormRelationshipLookup lookup, IConfigurationContext configContext)
        {
            return new ListItemAdapter(Context, lookup, configContext);
        }
        #endregion

        #region Custom Logic
        /// <inheritdoc />
        protected override string GetItemText(ListItemEntity item)
        {
            // This text is what the base class joins with ", " into the text box.
            return item.Item;
        }

        /// <inheritdoc />
        protected override RelationshipLookupDialogFragment<ListItemEntity> CreateRelationshipLookupDialogFragment(out string tag)
        {
            tag = ListItemLookupDialogFragment.TAG;
            // Multiple selection is allowed when MaximumItems is unset or greater than 1;
            // MaximumItems 1 gives single selection, 3 gives multiple. OnItemsSelected is handed
            // over as the dialog's callback.
            return new ListItemLookupDialogFragment(ContainerTitle, LookupAdapter.Items, SelectedItems, !MaximumItems.HasValue || MaximumItems.Value > 1, OnItemsSelected);
        }

        /// <inheritdoc />
        protected override TVariableType GetValue<TVariableType>()
        {
            if (SelectedItems != null && SelectedItems.Any())
            {
                return SelectedItems.Select(i => i.ListItemId).FromIntegerCollection<TVariableType>();
            }

            // With no selection, the default of the target type is returned rather than an empty
            // converted collection.
            return default;
        }

        /// <inheritdoc />
        protected override void SetValue<TVariableType>(TVariableType value)
        {
            // The list items whose ids are in the value are selected.
            var ids = value.ToIntegerCollection().ToList();
            // Entities are loaded from the repository by id, so ids with no matching entity are
            // dropped: ids 4 and 9 where only 4 exists select one item. Assigning SelectedItems
            // refreshes the text box, but unlike a dialog pick this raises no value-changed event.
            SelectedItems = Repository.GetCollection<ListItemEntity>(new EntityPredicateExpression<ListItemEntity>(i => ids.Contains(i.ListItemId)));
        }

        /// <inheritdoc />
        protected override void OnItemsSelected(IEnumerable<ListItemEntity> items)
        {
            // Sorting here makes the stored selection and the joined text follow ListOrder,
            // whatever order the user picked in.
            base.OnItemsSelected(items.OrderBy(i => i.ListOrder));
        }
        #endregion
    }
}
