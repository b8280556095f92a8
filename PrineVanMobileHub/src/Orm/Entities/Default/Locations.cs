/*
 * Supplies a fixed tree of thirteen active locations, rebuilt on each read of Default. ParentId
 * links each row to its parent and Level records its depth.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Orm.Entities.Default
{
	/// <summary>
	/// Provides the default set of Locations intentionally shipped with an
	/// application.
	/// </summary>
	public static class Locations
	{
		/// <summary>
		/// Gets a collection of the default set of Location.
		/// </summary>
		public static IEnumerable<LocationEntity> Default
		{
			// The array is created inside the getter, so callers may edit the rows they receive
			// without changing what later reads return.
			get
			{
				// Level always equals the parent's Level plus one, starting from the single root,
				// PrineVan, at Level 1 with a null ParentId. For example, Department (12, Level 5)
				// points to Facility (11, Level 4), then Region (10), Oakville (9) and PrineVan
				// (8). Every parent appears earlier in the array than its children, so code
				// walking the array in order meets each parent first.
				var entities = new[]
				{
					new LocationEntity(){ LocationId = 8, Code = "", Location = "PrineVan", Level = 1, Active = true, ParentId = null },

					new LocationEntity(){ LocationId = 9, Code = "", Location = "Oakville", Level = 2, Active = true, ParentId = 8 },

					new LocationEntity(){ LocationId = 10, Code = "", Location = "Region", Level = 3, Active = true, ParentId = 9 },

					new LocationEntity(){ LocationId = 11, Code = "", Location = "Facility", Level = 4, Active = true, ParentId = 10 },

					new LocationEntity(){ LocationId = 12, Code = "", Location = "Department", Level = 5, Active = true, ParentId = 11 },

					new LocationEntity(){ LocationId = 29, Code = "", Location = "Operations", Level = 3, Active = true, ParentId = 9 },

					new LocationEntity(){ LocationId = 30, Code = "", Location = "Product Development", Level = 3, Active = true, ParentId = 9 },

					new LocationEntity(){ LocationId = 31, Code = "", Location = "Customer Experience", Level = 3, Active = true, ParentId = 9 },

					new LocationEntity(){ LocationId = 32, Code = "", Location = "Sales", Level = 3, Active = true, ParentId = 9 },

					new LocationEntity(){ LocationId = 33, Code = "", Location = "Administration", Level = 3, Active = true, ParentId = 9 },

					new LocationEntity(){ LocationId = 35, Code = "", Location = "Chicago", Level = 2, Active = true, ParentId = 8 },

					new LocationEntity(){ LocationId = 36, Code = "", Location = "Product Management", Level = 3, Active = true, ParentId = 35 },

					new LocationEntity(){ LocationId = 37, Code = "", Location = "Marketing", Level = 3, Active = true, ParentId = 35 },
				};

				// The array itself is returned typed as IEnumerable<LocationEntity>, so
				// enumerating this result again yields the same objects.
				return entities;
			}
		}
	}
}
