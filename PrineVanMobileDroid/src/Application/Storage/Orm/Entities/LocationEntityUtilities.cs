/*
 * An extension method that loads a location's direct children, meaning the locations whose
 * ParentId equals its LocationId, through the repository.
 */
using System.Collections.Generic;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Orm.Entities;

namespace PrineVan.Mobile.Droid.Application.Storage.Orm.Entities
{
	public static class LocationEntityUtilities
	{
		public static IEnumerable<LocationEntity> GetChildren (this LocationEntity location)
		{
			int? id = location.LocationId;
			return Repository.GetCollection<LocationEntity> (new EntityPredicateExpression<LocationEntity> (l => l.ParentId == id));
		}
	}
}
