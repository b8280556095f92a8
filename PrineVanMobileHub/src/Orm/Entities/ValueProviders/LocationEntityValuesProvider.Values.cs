using System.Collections.Generic;
using System.Linq;
using PrineVan.Mobile.Core.DataConversion;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Hub.Orm.Entities.ValueProviders
{
	public partial class LocationEntityValuesProvider
	{
		/// <summary>
		/// Loads the location entities whose identifiers the value holds (one id, or a collection of ids).
		/// </summary>
		/// <typeparam name="TVariableType">The values type.</typeparam>
		/// <param name="value">The values to set.</param>
		protected override void SetValues<TVariableType>( TVariableType value )
		{
			List<int> ids = value.ToIntegerCollection().ToList();
			this.Entities = Repository.GetCollection<LocationEntity>( new EntityPredicateExpression<LocationEntity>( e => ids.Contains( e.LocationId ) ) );
		}
	}
}
