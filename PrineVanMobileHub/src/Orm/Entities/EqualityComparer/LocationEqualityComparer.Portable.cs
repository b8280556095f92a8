/*
 * Treats two location entities as equal when their LocationId values match, and hashes by
 * LocationId so hashed lookups agree.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Orm.Entities.EqualityComparer
{
    public class LocationEqualityComparer : IEqualityComparer<LocationEntity>
    {
        public bool Equals(LocationEntity x, LocationEntity y)
        {
            return x.LocationId == y.LocationId;
        }

        public int GetHashCode(LocationEntity item)
        {
            return item.LocationId.GetHashCode();
        }
    }
}
