/*
 * Treats two person entities as equal when their PersonId values match, and hashes by PersonId so
 * hashed lookups agree.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Orm.Entities.EqualityComparer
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
