/*
 * Treats two PersonEntity objects as equal when their PersonId values match and hashes by that id,
 * so set operations compare people by id alone.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Adapters.EqualityComparer
{
    public class PersonEqualityComparer : IEqualityComparer<PersonEntity>
    {
        public bool Equals(PersonEntity x, PersonEntity y)
        {
            return x.PersonId == y.PersonId;
        }

        public int GetHashCode(PersonEntity item)
        {
            return item.PersonId.GetHashCode();
        }
    }
}
