/*
 * Treats two ListItemEntity objects as equal when their ListItemId values match and hashes by that
 * id, so set operations compare list items by id alone.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Adapters.EqualityComparer
{
    public class ListItemEqualityComparer : IEqualityComparer<ListItemEntity>
    {
        public bool Equals(ListItemEntity x, ListItemEntity y)
        {
            return x.ListItemId == y.ListItemId;
        }

        public int GetHashCode(ListItemEntity item)
        {
            return item.ListItemId.GetHashCode();
        }
    }
}
