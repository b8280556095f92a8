/*
 * Lists unit entities by their symbol in the shared lookup dialog and matches selected units with
 * a UnitEqualityComparer.
 */
using System;
using System.Collections.Generic;
using Android.Util;
using PrineVan.Mobile.Droid.Adapters.EqualityComparer;
using PrineVan.Mobile.Hub.Orm.Entities;


namespace PrineVan.Mobile.Droid.Fragments.Form.Relationship
{
    public class UnitLookupDialogFragment : RelationshipLookupDialogFragment<UnitEntity>
    {
        private IEqualityComparer<UnitEntity> equalityComparer;

        public static readonly string TAG = "X:" + typeof(ListItemLookupDialogFragment).Name.ToUpper();

        protected override IEqualityComparer<UnitEntity> EqualityComparer
        {
            get
            {
                return this.equalityComparer;
            }
        }

        public UnitLookupDialogFragment(string title, IEnumerable<UnitEntity> items, IEnumerable<UnitEntity> selectedItems, bool allowMultiple,
            Action<IEnumerable<UnitEntity>> onItemsSelectedHandler)
            : base(title, items, selectedItems, allowMultiple, onItemsSelectedHandler)
        {
            // Creating the comparer after the base constructor is fine, because the base reads
            // EqualityComparer only later, when the dialog is built or clicked.
            this.equalityComparer = new UnitEqualityComparer();
        }

        protected override string GetItemText(UnitEntity item)
        {
            return item.Symbol;
        }
    }
}
