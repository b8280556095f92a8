/*
 * A relationship lookup dialog for list items. Each item is shown by its Item text, and the
 * generic base compares entries using a ListItemEqualityComparer.
 */
using System;
using System.Collections.Generic;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public class ListItemLookupDialogFragment : RelationshipLookupDialogFragment<ListItemEntity>
    {
        public static readonly string TAG = "X:" + typeof(ListItemLookupDialogFragment).Name.ToUpper();

        private IEqualityComparer<ListItemEntity> equalityComparer;
        protected override IEqualityComparer<ListItemEntity> EqualityComparer { get { return equalityComparer; } }

        public ListItemLookupDialogFragment(string title, IEnumerable<ListItemEntity> items, IEnumerable<ListItemEntity> selectedItems, bool allowMultiple, Action<IEnumerable<ListItemEntity>> onItemsSelectedHandler)
            : base(title, items, selectedItems, allowMultiple, onItemsSelectedHandler)
        {
            // The comparer is created once per dialog and returned by the EqualityComparer
            // override.
            equalityComparer = new ListItemEqualityComparer();
        }

        /// <summary>
        /// Supplies the display text the base dialog uses for each list item.
        /// </summary>
        protected override string GetItemText(ListItemEntity item)
        {
            return item.Item;
        }
    }
}
