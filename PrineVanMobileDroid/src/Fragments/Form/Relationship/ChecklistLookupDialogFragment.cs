/*
 * A relationship lookup dialog for checklist entities. Each item is shown by its Title, and the
 * generic base compares items using a ChecklistEqualityComparer.
 */
using System;
using System.Collections.Generic;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public class ChecklistLookupDialogFragment : RelationshipLookupDialogFragment<ChecklistEntity>
    {
        public static readonly string TAG = "X:" + typeof(ListItemLookupDialogFragment).Name.ToUpper();

        private IEqualityComparer<ChecklistEntity> equalityComparer;
        protected override IEqualityComparer<ChecklistEntity> EqualityComparer { get { return equalityComparer; } }

        public ChecklistLookupDialogFragment(string title, IEnumerable<ChecklistEntity> items, IEnumerable<ChecklistEntity> selectedItems, bool allowMultiple, Action<IEnumerable<ChecklistEntity>> onItemsSelectedHandler)
            : base(title, items, selectedItems, allowMultiple, onItemsSelectedHandler)
        {
            // The comparer is created once per dialog and returned by the EqualityComparer
            // override.
            equalityComparer = new ChecklistEqualityComparer();
        }

        /// <summary>
        /// Supplies the text the base dialog displays for each checklist.
        /// </summary>
        protected override string GetItemText(ChecklistEntity item)
        {
            return item.Title;
        }
    }
}
