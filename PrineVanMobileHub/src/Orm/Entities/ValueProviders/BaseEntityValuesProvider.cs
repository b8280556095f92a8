using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PrineVan.Mobile.Hub.Orm.Entities.ValueProviders
{
	/// <summary>
	/// Base class for Entity Values Providers.
	/// </summary>
	/// <typeparam name="TEntity">The type of entity to provide values for.</typeparam>
	public abstract class BaseEntityValuesProvider<TEntity> : IEntityValuesProvider<TEntity>
	{
		#region Properties

		/// <summary>
		/// Gets or sets the underlying collection of entities.
		/// </summary>
		protected IEnumerable<TEntity> Entities { get; set; }

		/// <summary>
		/// Explicit implementation exposes the protected collection read-only through the
		/// interface; callers holding only the provider type cannot reach it.
		/// </summary>
		IEnumerable<TEntity> IEntityValuesProvider<TEntity>.Entities
		{
			get { return this.Entities; }
		}

		#endregion

		#region IEntityValuesProvider<TEntity> Methods

		TVariableType IEntityValuesProvider<TEntity>.GetValues<TVariableType>()
		{
			return this.GetValues<TVariableType>();
		}

		void IEntityValuesProvider<TEntity>.SetValues<TVariableType>( TVariableType value )
		{
			this.SetValues( value );
		}

		TVariableType IEntityValuesProvider<TEntity>.GetExpressionValues<TVariableType>( string binding )
		{
			return this.GetExpressionValues<TVariableType>( binding );
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads the property named by binding off each entity's runtime type. An enumerable
		/// non-string target gets every entity's value; any other target gets the first entity's
		/// value only.
		/// </summary>
		protected virtual TVariableType GetExpressionValues<TVariableType>( string binding )
		{
			if( this.Entities != null && this.Entities.Any() )
			{
				var variableType = typeof( TVariableType );

				// We have a collection of entities, and we are binding to a (possibly singular) Expression value.
				if( variableType != typeof( string ) && typeof( IEnumerable ).GetTypeInfo().IsAssignableFrom( variableType.GetTypeInfo() ) )
				{
					// The projection is lazy, so property lookups run when the result is
					// enumerated. The cast succeeds only for targets an IEnumerable of object
					// satisfies.
					var expressionValues = this.Entities.Select( i => i.GetType().GetRuntimeProperty( binding ).GetValue( i ) );
					return ( TVariableType )expressionValues;
				}
				else
				{
					// If binding names no property on the runtime type, GetRuntimeProperty yields
					// null and the lookup throws rather than returning default.
					var expressionValue = this.Entities.Select( i => i.GetType().GetRuntimeProperty( binding ).GetValue( i ) ).FirstOrDefault();
					return ( TVariableType )expressionValue;
				}
			}

			// A null or empty entity set yields default for the target type, e.g. null or zero.
			return default( TVariableType );
		}

		/// <summary>
		/// Gets the values from the Values Provider.
		/// </summary>
		/// <typeparam name="TVariableType">The return type.</typeparam>
		/// <returns>An instance of TVariableType</returns>
		protected abstract TVariableType GetValues<TVariableType>();

		/// <summary>
		/// Sets the values on the Values Provider.
		/// </summary>
		/// <typeparam name="TVariableType">The values type.</typeparam>
		/// <param name="value">The values to set.</param>
		protected abstract void SetValues<TVariableType>( TVariableType value );

		#endregion
	}
}
