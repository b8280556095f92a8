/*
 * Treats two agency entities as equal when their AgencyId values match, and hashes by AgencyId so
 * hashed lookups agree.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Orm.Entities.EqualityComparer
{
    public class AgencyEqualityComparer : IEqualityComparer<AgencyEntity>
    {
        public bool Equals(AgencyEntity x, AgencyEntity y)
        {
            return x.AgencyId == y.AgencyId;
        }

        public int GetHashCode(AgencyEntity item)
        {
            return item.AgencyId.GetHashCode();
        }
    }
}
