/*
 * Supplies a fixed list of sixteen active agency records as AgencyEntity objects. A new array is
 * built on every read of Default, and nothing here stores the rows, so the caller decides what
 * happens to them.
 */
using System.Collections.Generic;

namespace PrineVan.Mobile.Hub.Orm.Entities.Default
{
	/// <summary>
	/// Provides the default set of Agencies intentionally shipped with an
	/// application.
	/// </summary>
	public static class Agencies
	{
		/// <summary>
		/// Gets a collection of the default set of Agencies.
		/// </summary>
		public static IEnumerable<AgencyEntity> Default
		{
			// Each get creates new entity objects, so edits a caller makes to returned rows never
			// show up in a later read.
			get
			{
				// Rows are in alphabetical order by Agency name, not by AgencyId. The ids run from
				// 30 through 45 and each is used once, so a new row needs an id outside that range
				// to stay distinct.
				var entities = new[]
				{
					new AgencyEntity(){ AgencyId = 40, Code = "", Agency = "Coast Guard", Active = true },

					new AgencyEntity(){ AgencyId = 36, Code = "", Agency = "Emergency Response", Active = true },

					new AgencyEntity(){ AgencyId = 33, Code = "", Agency = "Federal Environmental", Active = true },

					new AgencyEntity(){ AgencyId = 35, Code = "", Agency = "Federal Health & Safety", Active = true },

					new AgencyEntity(){ AgencyId = 38, Code = "", Agency = "Federal Human Res/Dev", Active = true },

					new AgencyEntity(){ AgencyId = 42, Code = "", Agency = "Federal Industry Board", Active = true },

					new AgencyEntity(){ AgencyId = 45, Code = "", Agency = "Federal Police", Active = true },

					new AgencyEntity(){ AgencyId = 43, Code = "", Agency = "Local Police", Active = true },

					new AgencyEntity(){ AgencyId = 31, Code = "", Agency = "OSHA", Active = true },

					new AgencyEntity(){ AgencyId = 32, Code = "", Agency = "State/Prov Environmental", Active = true },

					new AgencyEntity(){ AgencyId = 34, Code = "", Agency = "State/Prov Health & Safety", Active = true },

					new AgencyEntity(){ AgencyId = 37, Code = "", Agency = "State/Prov Human Res/Dev", Active = true },

					new AgencyEntity(){ AgencyId = 41, Code = "", Agency = "State/Prov Industry Board", Active = true },

					new AgencyEntity(){ AgencyId = 44, Code = "", Agency = "State/Prov Police", Active = true },

					new AgencyEntity(){ AgencyId = 39, Code = "", Agency = "Transportation", Active = true },

					new AgencyEntity(){ AgencyId = 30, Code = "", Agency = "Workers Compensation Board", Active = true },
				};

				// Enumerating this one result twice yields the same objects; only another read of
				// Default produces fresh ones.
				return entities;
			}
		}
	}
}
