/*
 * Treats two checklist entities as equal when their Id values match, and hashes by Id so hashed
 * lookups agree.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Orm.Entities.EqualityComparer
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
