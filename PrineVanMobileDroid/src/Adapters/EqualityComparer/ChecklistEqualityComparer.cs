/*
 * Treats two ChecklistEntity objects as equal when their Id values match and hashes by that id, so
 * set operations compare checklists by id alone.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Adapters.EqualityComparer
{
    public class ChecklistEqualityComparer : IEqualityComparer<ChecklistEntity>
    {
        public bool Equals(ChecklistEntity x, ChecklistEntity y)
        {
            return x.Id == y.Id;
        }

        public int GetHashCode(ChecklistEntity item)
        {
            return item.Id.GetHashCode();
        }
    }
}
