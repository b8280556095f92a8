using System.Linq;
using PrineVan.Mobile.Core.DataConversion;

namespace PrineVan.Mobile.Hub.Orm.Entities.ValueProviders
{
	/// <summary>
	/// Provides values for Collections of Checklist entities.
	/// </summary>
	public partial class ChecklistEntityValuesProvider : BaseEntityValuesProvider<ChecklistEntity>
	{
		#region Functions

		/// <summary>
		/// Gets the values from the Values Provider.
		/// </summary>
		/// <typeparam name="TVariableType">The return type.</typeparam>
		/// <returns>An instance of TVariableType</returns>
		protected override TVariableType GetValues<TVariableType>()
		{
			if( this.Entities != null && this.Entities.Any() )
			{
				// Projects the checklist identifiers and hands them to the converter, with default
				// as its fallback value.
				return DataConversionUtilities.FromIntegerCollection<TVariableType>( this.Entities.Select( i => i.ChecklistId ), default( TVariableType ) );
			}

			// No entities means no identifiers, so default is returned without calling the
			// converter.
			return default( TVariableType );
		}

		#endregion
	}
}
