using System.Linq;
using PrineVan.Mobile.Core.DataConversion;

namespace PrineVan.Mobile.Hub.Orm.Entities.ValueProviders
{
	/// <summary>
	/// Provides values for Collections of Location entities.
	/// </summary>
	public partial class LocationEntityValuesProvider : BaseEntityValuesProvider<LocationEntity>
	{
		#region Methods

		/// <summary>
		/// Gets the values from the Values Provider.
		/// </summary>
		/// <typeparam name="TVariableType">The return type.</typeparam>
		/// <returns>An instance of TVariableType</returns>
		protected override TVariableType GetValues<TVariableType>()
		{
			if( this.Entities != null && this.Entities.Any() )
			{
				// Projects the location identifiers and hands them to the converter, with default
				// as its fallback value.
				return DataConversionUtilities.FromIntegerCollection<TVariableType>( this.Entities.Select( i => i.LocationId ), default( TVariableType ) );
			}

			// No entities means no identifiers, so default is returned without calling the
			// converter.
			return default( TVariableType );
		}

		#endregion
	}
}
