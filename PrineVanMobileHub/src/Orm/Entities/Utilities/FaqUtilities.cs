using System.Collections.Generic;
using System.Linq.Expressions;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.Configuration;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Hub.Orm.Entities.Utilities
{
    /// <summary>
    /// Provides utilities for <see cref="FaqEntity"/> instances.
    /// </summary>
    public static class FaqUtilities
    {
        #region Functions

        /// <summary>
        /// Enumerates the FAQs configured on the device.
        /// </summary>
        /// <returns>An enumerator of <see cref="FaqEntity"/>.</returns>
        public static IEnumerable<FaqEntity> GetFaqs()
        {
            // Query for ACTIVE Faqs and Order By the ListOrder property
            var entityPredicate = new EntityPredicateExpression<FaqEntity>( q => q.Active );
            // Results arrive sorted by ListOrder, and the filter loop keeps that order in what it
            // yields.
            var entities = Repository.GetCollection<FaqEntity>( entityPredicate, new EntitySortClause( "ListOrder" ) );

            // If no filter needs to be applied then the FAQ is supported.
            foreach( var entity in entities )
            {
                // A non-empty Filter must parse as an ApplicationModules name and that module must
                // be enabled; otherwise the FAQ is skipped.
                if( !string.IsNullOrEmpty( entity.Filter ) )
                {
                    // A filter needs to be applied, so check for the module on the application
                    if( !System.Enum.TryParse<ApplicationModules>( entity.Filter, out ApplicationModules result )
                        || !ApplicationConfigurationUtilities.HasModule( result ) )
                    {
                        // An unparseable filter is treated the same as a disabled module: the FAQ
                        // is hidden, not reported.
                        continue;
                    }

                    // Lazy iterator: filtering and module checks run only as the caller
                    // enumerates.
                    yield return entity;
                }
                else
                    yield return entity;
            }
        }

        #endregion
    }
}
