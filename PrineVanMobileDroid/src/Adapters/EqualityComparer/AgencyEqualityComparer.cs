/*
 * Treats two AgencyEntity objects as equal when their AgencyId values match and hashes by that id,
 * so set operations compare agencies by id alone.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Adapters.EqualityComparer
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
