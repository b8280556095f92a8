using System.Collections.Generic;
using PrineVan.Mobile.Core.Storage.Orm.Entity;

namespace PrineVan.Mobile.Hub.Orm.Entities.ValueProviders {
    /// <summary>
    /// Defines a shape of objects that provide field values for <see cref="FormFieldValueEntity"/> instances.
    /// </summary>
    public interface IEntityValuesProvider<TEntity> {
        /// <summary>
        /// Gets a <see cref="IEnumerable{RecordEntity}"/> that is populated with the values for the <see cref="RecordEntity"/> instances.
        /// </summary>
        IEnumerable<TEntity> Entities {get;}

        /// <summary>
        /// Gets the values for the instances.
        /// </summary>
        /// <typeparam name="TFieldType">The type of object returned in the <see cref="FormFieldValueEntity.Content"/> property.</typeparam>
        /// <returns>A <typeparamref name="TFieldType"/> that is populated with the field values.</returns>
        TFieldType GetValues<TFieldType>();

        /// <summary>
        /// Reads values for the given binding as TVariableType, kept apart from the field-value
        /// read because it takes a binding name. The type argument must match what the binding
        /// holds, because the signature gives no conversion or failure path. The shown contract
        /// says nothing about unknown or empty bindings.
        /// </summary>
        TVariableType GetExpressionValues<TVariableType>(string binding);

        /// <summary>
        /// Sets the values for the instances.
        /// </summary>
        /// <typeparam name="TFieldType">The type of object returned in the <see cref="FormFieldValueEntity.Content"/> property.</typeparam>
        void SetValues<TFieldType>(TFieldType values);
    }
}
