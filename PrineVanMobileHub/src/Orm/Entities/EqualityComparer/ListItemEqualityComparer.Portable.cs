/*
 * Treats two list item entities as equal when their ListItemId values match, and hashes by
 * ListItemId so hashed lookups agree.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Orm.Entities.EqualityComparer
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
