/*
 * Treats two UnitEntity values as equal when their UnitCode values are equal, and hashes by
 * UnitCode so that equal units share a hash.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Hub.Orm.Entities;
namespace PrineVan.Mobile.Droid.Adapters.EqualityComparer
{
	public class UnitEqualityComparer : IEqualityComparer<UnitEntity>
	{
		public bool Equals (UnitEntity x, UnitEntity y)
		{
			return x.UnitCode == y.UnitCode;
		}
		public int GetHashCode (UnitEntity item)
		{
			return item.UnitCode.GetHashCode ();
		}
	}
}
