namespace PrineVan.Mobile.Hub.Orm.Entities.ValueProviders
{
	/// <summary>
	/// Provides utilities for usage of the Entity Values Providers.
	/// </summary>
	public static class EntityValuesProviderUtilities
	{
		#region Functions
		
		/// <summary>
		/// Creates an Entity Values Provider for the provided entities.
		/// </summary>
		/// <param name="entityType">The entity type.</param>
		/// <param name="values">A value or values of the entity type.</param>
		/// <param name="binding">The binding to use on the entity type.</param>
		/// <returns>The value(s) of the entity type's binding.</returns>
		public static TVariableType GetExpressionValues<TVariableType>( string entityType, object values, string binding )
		{
			// An empty entity type or null values short-circuits before any provider is built, so
			// binding is never read.
			if( string.IsNullOrEmpty( entityType ) || values == null )
			{
				return default( TVariableType );
			}

			// Matching ignores case, so "Checklist" and "CHECKLIST" both select the checklist
			// provider.
			switch( entityType.ToLowerInvariant() )
			{
				case "checklist":
					IEntityValuesProvider<ChecklistEntity> provider = new ChecklistEntityValuesProvider();
					// Values must be set before reading, since the expression read works over
					// whatever SetValues stored.
					provider.SetValues( values );
					return provider.GetExpressionValues<TVariableType>( binding );
				case "listitem":
					IEntityValuesProvider<ListItemEntity> listItemProvider = new ListItemEntityValuesProvider();
					listItemProvider.SetValues( values );
					return listItemProvider.GetExpressionValues<TVariableType>( binding );
				case "location":
					IEntityValuesProvider<LocationEntity> locationItemProvider = new LocationEntityValuesProvider();
					locationItemProvider.SetValues( values );
					return locationItemProvider.GetExpressionValues<TVariableType>( binding );
			}

			// Entity types other than checklist, listitem and location fall through to default
			// rather than throwing.
			return default( TVariableType );
		}

		#endregion
	}
}
