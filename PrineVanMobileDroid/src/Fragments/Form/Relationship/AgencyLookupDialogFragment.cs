/*
 * Specializes the generic relationship lookup dialog for agency entities: the base class receives
 * the title, candidate items, preselected items, multi-select flag and selection callback, while
 * this subclass supplies an agency comparer and each item's display text.
 */
using System;
using System.Collections.Generic;
using PrineVan.Mobile.Droid.Adapters;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public class AgencyLookupDialogFragment : RelationshipLookupDialogFragment<AgencyEntity>
    {
        public static readonly String TAG = "X:" + typeof(ListItemLookupDialogFragment).Name.ToUpper();
        private IEqualityComparer<AgencyEntity> equalityComparer;

        /// <summary>
        /// Supplies the comparer the base dialog uses for agency entities.
        /// </summary>
        protected override IEqualityComparer<AgencyEntity> EqualityComparer
        {
            get { return this.equalityComparer; }
        }

        public AgencyLookupDialogFragment(String title,
                                                   IEnumerable<AgencyEntity> items,
                                                   IEnumerable<AgencyEntity> selectedItems,
                                                   bool allowMultiple,
                                                   Action<IEnumerable<AgencyEntity>> onItemsSelectedHandler)
            : base(title, items, selectedItems, allowMultiple, onItemsSelectedHandler)
        {
            // This runs after the base constructor, so the property is still null while the base
            // constructor runs.
            this.equalityComparer = new AgencyEqualityComparer();
        }

        protected override string GetItemText(AgencyEntity item)
        {
            // Each item is shown by its Agency value.
            return item.Agency;
        }
    }
}
