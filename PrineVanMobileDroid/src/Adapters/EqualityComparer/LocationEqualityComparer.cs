/*
 * Treats two LocationEntity objects as equal when their LocationId values match and hashes by that
 * id, so set operations compare locations by id alone.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Adapters.EqualityComparer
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
