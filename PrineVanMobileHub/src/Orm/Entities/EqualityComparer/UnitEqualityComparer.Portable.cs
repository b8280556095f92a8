/*
 * Treats two unit entities as equal when their UnitCode values match, and hashes by UnitCode so
 * hashed lookups agree.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Orm.Entities.EqualityComparer
{
    public class UnitEqualityComparer : IEqualityComparer<UnitEntity>
    {
        public bool Equals(UnitEntity x, UnitEntity y)
        {
            return x.UnitCode == y.UnitCode;
        }

        public int GetHashCode(UnitEntity item)
        {
            return item.UnitCode.GetHashCode();
        }
    }
}
