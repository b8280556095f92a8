/*
 * Collects the configuration variables a form container's expressions and settings refer to, and
 * runs relationship lookups against the repository for a fixed set of entity types. A lookup's
 * configured model-field filters and sort clauses become typed entity predicates and sort clauses:
 * GetEntityType maps a model name to an entity class, and GetEntityProperty maps a configured
 * field name to that class's property name. Filter values and sort directions are evaluated
 * against the supplied configuration context each time a lookup runs. Non-generic overloads learn
 * the entity type only at runtime, so they build a RepositoryQuery<T> by reflection and call it
 * through the private IRepositoryQuery interface, which returns results as IEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Hub.Configuration.Models;
using PrineVan.Mobile.Hub.Orm.Entities;
using PrineVan.Platform.Configuration;
using PrineVan.Platform.Configuration.Expressions;
using PrineVan.Platform.Configuration.Forms;
using PrineVan.Platform.Configuration.Models;

namespace PrineVan.Mobile.Hub.Configuration.Forms
{
    public static class FormExtensions
    {
        /// <summary>
        /// The sequence is lazy, and duplicates are not removed. Settings variables come first,
        /// then those of the Visible, Editable, Title, Description and HelpText expressions in that
        /// order, so a variable used by both Title and Visible appears twice.
        /// </summary>
        public static IEnumerable<IConfigurationVariable> GetVariables(this IContainer container)
        {
            if (container == null) return Enumerable.Empty<IConfigurationVariable>();

            // Get variables for each property of the container
            return GetSettingsVariables(container)
                .Concat(GetVariables(container.Visible))
                .Concat(GetVariables(container.Editable))
                .Concat(GetVariables(container.Title))
                .Concat(GetVariables(container.Description))
                .Concat(GetVariables(container.HelpText));
        }

        /// <summary>
        /// This iterator runs only when enumerated. Field containers add their default-value
        /// variables, relationship containers add Minimum and then Maximum, and any other container
        /// type skips the switch.
        /// </summary>
        private static IEnumerable<IConfigurationVariable> GetSettingsVariables(IContainer container)
        {
            switch (container.ContainerType)
            {
                case ContainerType.Field:
                    var fieldSettings = container.GetSettings<IFormFieldSettings>();
                    if (fieldSettings != null)
                    {
                        foreach (var variable in GetVariables(fieldSettings.DefaultValue))
                        {
                            yield return variable;
                        }
                    }

                    break;
                case ContainerType.Relationship:
                    var relationSettings = container.GetSettings<IFormRelationshipSettings>();
                    if (relationSettings != null)
                    {
                        foreach (var variable in GetVariables(relationSettings.Minimum))
                        {
                            yield return variable;
                        }

                        foreach (var variable in GetVariables(relationSettings.Maximum))
                        {
                            yield return variable;
                        }
                    }

                    break;
            }

            // This runs for every container type after the switch, so fields and relationships
            // also contribute their general container-setting variables.
            var containerSettings = container.GetSettings<IContainerSettings>();
            if (containerSettings != null)
            {
                foreach (var variable in containerSettings.GetConfigExpressionSettingVariables())
                {
                    yield return variable;
                }
            }
        }

        /// <summary>
        /// Mapping a null expression to an empty sequence lets callers concatenate optional
        /// expressions without checking each one.
        /// </summary>
        private static IEnumerable<IConfigurationVariable> GetVariables(IConfigurationExpression expression)
        {
            return expression != null ? expression.Variables : Enumerable.Empty<IConfigurationVariable>();
        }

        #region Relationship Data Lookups

        /// <summary>
        /// Default data exists only when the lookup has default filters; with none, an empty array
        /// is returned instead of running an unfiltered query. The default filters are passed as
        /// the explicit filters, and the lookup's own Filters are appended after them in the
        /// private overload.
        /// </summary>
        public static ICollection<IEntity> GetLookupDefaultData(this IFormRelationship relationship, IConfigurationContext context)
        {
            if (relationship == null) throw new ArgumentNullException("relationship");
            if (relationship.Settings == null) throw new ArgumentException("The relationship must contain non-null relationship settings", "relationship");

            var filters = GetLookupFiltering(relationship.Settings.Lookup.DefaultFilters, context).ToList();
            if (filters.Count == 0) return new IEntity[0];

            return GetLookupData(GetEntityType(relationship.Settings.EntityName), relationship.Settings.Lookup, context, 0, filters.ToArray());
        }

        /// <summary>
        /// Same as the relationship overload, but the caller supplies the model name and lookup
        /// directly, and no null checks run before DefaultFilters is read.
        /// </summary>
        public static ICollection<IEntity> GetLookupDefaultData(string entityName, IFormRelationshipLookup lookup, IConfigurationContext context)
        {
            var filters = GetLookupFiltering(lookup.DefaultFilters, context).ToList();
            if (filters.Count == 0) return new IEntity[0];

            return GetLookupData(GetEntityType(entityName), lookup, context, 0, filters.ToArray());
        }

        /// <summary>
        /// Unlike the non-generic default lookups, this one adds lookup.Filters only when
        /// includeFilters is true. For example, passing false queries with the default filters
        /// alone. Sorting is always applied.
        /// </summary>
        public static ICollection<TEntity> GetLookupDefaultData<TEntity>(this IFormRelationshipLookup lookup, IConfigurationContext context, bool includeFilters = true)
            where TEntity : class, IEntity, new()
        {
            if (lookup == null) throw new ArgumentNullException("lookup");

            var filters = GetLookupFiltering(lookup.DefaultFilters, context).ToList();
            if (filters == null || filters.Count == 0) return new TEntity[0];

            var appliedFilters = filters.ToList();
            if (includeFilters && lookup.Filters != null)
            {
                appliedFilters = appliedFilters.Concat(GetLookupFiltering(lookup.Filters, context)).ToList();
            }

            var sorting = GetLookupSorting(lookup.Sorting, context);

            // With three arguments this binds to the maxItems overload, so 0 is passed through as
            // the item limit.
            return new RepositoryQuery<TEntity>().GetCollection(0, appliedFilters, sorting);
        }
        
        /// <summary>
        /// Only the caller's filters and the lookup's own Filters are applied here; default filters
        /// are not. A null filters array leaves just the lookup's filters.
        /// </summary>
        public static ICollection<IEntity> GetLookupData(this IFormRelationship relationship, IConfigurationContext context, int? maxItems, params IEntityPredicateExpression[] filters)
        {
            if (relationship == null) throw new ArgumentNullException("relationship");
            if (relationship.Settings == null) throw new ArgumentException("The relationship must contain non-null relationship settings", "relationship");

            return GetLookupData(GetEntityType(relationship.Settings.EntityName), relationship.Settings.Lookup, context, maxItems, filters);
        }

        public static ICollection<IEntity> GetLookupData(string entityName, IFormRelationshipLookup lookup, IConfigurationContext context, int? maxItems, params IEntityPredicateExpression[] filters)
        {
            return GetLookupData(GetEntityType(entityName), lookup, context, maxItems, filters);
        }

        private static ICollection<IEntity> GetLookupData(Type entityType, IFormRelationshipLookup lookup, IConfigurationContext context, int? maxItems, params IEntityPredicateExpression[] filters)
        {
            if (entityType == null) throw new ArgumentNullException("entityType");
            if (lookup == null) throw new ArgumentNullException("lookup");

            // The explicit filters come first in the list, followed by the converted lookup
            // filters.
            var appliedFilters = (filters != null ? filters.Concat(GetLookupFiltering(lookup.Filters, context)) : GetLookupFiltering(lookup.Filters, context)).ToList();
            var sortBy = GetLookupSorting(lookup.Sorting, context);

            // Call private generic repository class dynamically started with concrete entity type
            var queryType = typeof(RepositoryQuery<>).MakeGenericType(entityType);
            // MakeGenericType succeeds because GetEntityType only returns entity classes.
            // Activator uses the implicit parameterless constructor, and the cast to the private
            // interface lets this non-generic method call the typed query.
            var queryObj = (IRepositoryQuery)Activator.CreateInstance(queryType);
            return queryObj.GetCollection(maxItems, appliedFilters, sortBy);
        }

        /// <summary>
        /// Same filter and sort composition as the reflective overload, but TEntity is known at
        /// compile time, so the typed query is created directly and typed results come back.
        /// </summary>
        public static ICollection<TEntity> GetLookupData<TEntity>(this IFormRelationshipLookup lookup, IConfigurationContext context, int? maxItems, params IEntityPredicateExpression[] filters)
            where TEntity : class, IEntity, new()
        {
            if (lookup == null) throw new ArgumentNullException("lookup");

            var appliedFilters = (filters != null ? filters.Concat(GetLookupFiltering(lookup.Filters, context)) : GetLookupFiltering(lookup.Filters, context)).ToList();
            var sortBy = GetLookupSorting(lookup.Sorting, context);

            return new RepositoryQuery<TEntity>().GetCollection(maxItems, appliedFilters, sortBy);
        }

        /// <summary>
        /// entityCount and step go unchanged to the repository's paged GetCollection; filters and
        /// sorting are composed as in the other overloads.
        /// </summary>
        public static ICollection<TEntity> GetLookupData<TEntity>(this IFormRelationshipLookup lookup, IConfigurationContext context, int entityCount, int step, params IEntityPredicateExpression[] filters)
            where TEntity : class, IEntity, new()
        {
            if (lookup == null) throw new ArgumentNullException("lookup");

            var appliedFilters = (filters != null ? filters.Concat(GetLookupFiltering(lookup.Filters, context)) : GetLookupFiltering(lookup.Filters, context)).ToList();
            var sortBy = GetLookupSorting(lookup.Sorting, context);

            return new RepositoryQuery<TEntity>().GetCollection(entityCount, step, appliedFilters, sortBy);
        }

        /// <summary>
        /// Counts use the same filter composition as the data lookups, explicit filters followed by
        /// lookup.Filters, with no sorting.
        /// </summary>
        public static int GetLookupCount<TEntity>(this IFormRelationshipLookup lookup, IConfigurationContext context, params IEntityPredicateExpression[] filters)
            where TEntity: class, IEntity, new()
        {
            if (lookup == null) throw new ArgumentNullException("lookup");

            var appliedFilters = (filters != null ? filters.Concat(GetLookupFiltering(lookup.Filters, context)) : GetLookupFiltering(lookup.Filters, context)).ToList();

            return new RepositoryQuery<TEntity>().GetCount(appliedFilters);
        }

        /// <summary>
        /// For each non-null filter this builds a typed predicate e =&gt; e.Property op value. The
        /// entity type comes from the filter subject's own model name, and the value is evaluated
        /// once now and embedded as a constant. For example, model "List Item", field "List Type",
        /// Equal, value "X" gives EntityPredicateExpression&lt;ListItemEntity&gt; for e =&gt;
        /// e.ListTypeCode == "X".
        /// </summary>
        private static IEnumerable<IEntityPredicateExpression> GetLookupFiltering(IEnumerable<IModelFieldPredicateExpression> filters, IConfigurationContext context)
        {
            var appliedFilters = new List<IEntityPredicateExpression>();

            if (filters != null) 
            {
                foreach (var filter in filters)
                {
                    if (filter != null) 
                    {
                        // The subject must be a ModelFieldPath; any other subject type throws
                        // InvalidCastException.
                        var fieldPath = (ModelFieldPath)filter.Subject;

                        var entityType = GetEntityType(fieldPath.ModelName);

                        // Get value to be compared
                        var val = Expression.Constant(filter.Expression.Evaluate<object>(context));

                        // Build expression - x => x.FieldName == val 
                        var argument = Expression.Parameter(entityType, "e");
                        // Unmapped field names pass through unchanged and must then equal a real
                        // property name.
                        var fieldName = GetEntityProperty(entityType, fieldPath.FieldName);
                        // Expression.Property throws ArgumentException when the entity has no
                        // property of that name.
                        var field = Expression.Property(argument, fieldName);
                        Expression comparer = null;

                        // Only the five comparison operators mapped in
                        // GetBinaryFilterExpressionType can be used. Any other operator leaves
                        // comparer null, and building the lambda below then throws.
                        var expressionType = GetBinaryFilterExpressionType(filter.Operator, filter.Negate);
                        if (expressionType != null)
                        {
                            // Plain Guid equality is built as field.Equals(val) rather than a
                            // binary ==. A negated Guid equality maps to NotEqual and still takes
                            // the binary path.
                            if (expressionType.Value == ExpressionType.Equal && val.Type == typeof(Guid))
                            {
                                comparer = Expression.Call(field, "Equals", null, val);
                            }
                            else
                            {
                                comparer = Expression.MakeBinary(expressionType.Value, field, val);
                            }
                        }

                        // Create option instance and add to options set
                        var concreteEntityFilterType = typeof(EntityPredicateExpression<>).MakeGenericType(entityType);
                        // The lambda's parameter type is the concrete entity type, so it is
                        // wrapped in the matching closed EntityPredicateExpression<T> by
                        // reflection.
                        appliedFilters.Add((IEntityPredicateExpression)Activator.CreateInstance(concreteEntityFilterType, Expression.Lambda(comparer, argument)));
                    }
                }
            }

            return appliedFilters;
        }

        /// <summary>
        /// Negation yields the logical complement, not the reverse. For example, GreaterThan
        /// negated becomes LessThanOrEqual, since not (a &gt; b) equals a &lt;= b. Unmapped
        /// operators return null.
        /// </summary>
        private static ExpressionType? GetBinaryFilterExpressionType(PredicateOperator operation, bool negate)
        {
            switch (operation)
            {
                case PredicateOperator.Equal:
                    return negate ? ExpressionType.NotEqual : ExpressionType.Equal;
                case PredicateOperator.GreaterThan:
                    return negate ? ExpressionType.LessThanOrEqual : ExpressionType.GreaterThan;
                case PredicateOperator.LessThan:
                    return negate ? ExpressionType.GreaterThanOrEqual : ExpressionType.LessThan;
                case PredicateOperator.GreaterThanOrEqual:
                    return negate ? ExpressionType.LessThan : ExpressionType.GreaterThanOrEqual;
                case PredicateOperator.LessThanOrEqual:
                    return negate ? ExpressionType.GreaterThan : ExpressionType.LessThanOrEqual;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each non-null clause becomes a sort on the mapped entity property. A missing Ascending
        /// expression means ascending; otherwise it is evaluated against the context. Resolving the
        /// model name also rejects unknown models with an exception.
        /// </summary>
        private static IEnumerable<IEntitySortClause> GetLookupSorting(IEnumerable<IModelFieldSortClause> sorting, IConfigurationContext context)
        {
            var sortedBy = new List<IEntitySortClause>();

            if (sorting != null)
            {
                foreach (var sortClause in sorting)
                {
                    if (sortClause != null)
                    {
                        // As with filters, the sort subject must be a ModelFieldPath or the cast
                        // throws.
                        var fieldPath = (ModelFieldPath)sortClause.Subject;

                        var entityType = GetEntityType(fieldPath.ModelName);

                        GetEntityProperty(entityType, fieldPath.FieldName);

                        sortedBy.Add(new EntitySortClause(GetEntityProperty(entityType, fieldPath.FieldName),
                            sortClause.Ascending == null || sortClause.Ascending.Evaluate(context)));
                    }
                }
            }

            return sortedBy;
        }

        /// <summary>
        /// The name is lower-cased with the invariant culture and stripped of spaces before
        /// matching, so "List Item" and "Check List" resolve to ListItemEntity and ChecklistEntity.
        /// A null name fails on ToLowerInvariant, and an unknown name throws
        /// InvalidOperationException.
        /// </summary>
        private static Type GetEntityType(string modelName)
        {
            switch (modelName.ToLowerInvariant().Replace(" ", string.Empty))
            { 
                case "agency":
                    return typeof(AgencyEntity);
                case "listitem":
                    return typeof(ListItemEntity);
                case "location":
                    return typeof(LocationEntity);
                case "person":
                    return typeof(PersonEntity);
                case "unit":
                    return typeof(UnitEntity);
                case "checklist":
                    return typeof(ChecklistEntity);
            }

            throw new InvalidOperationException("Cannot find entity matching model " + modelName);
        }

        /// <summary>
        /// Maps configured field names to entity property names per entity type, with exact,
        /// case-sensitive matching. Names not listed for the type are returned unchanged. For
        /// example, "Title" becomes "Agency" on AgencyEntity but stays "Title" on UnitEntity.
        /// </summary>
        private static string GetEntityProperty(Type entityType, string fieldName)
        {
            // Map fields
            if (entityType == typeof(AgencyEntity))
            {
                switch (fieldName)
                {
                    case "Id": return "AgencyId";
                    case "Title": return "Agency";
                }
            }
            else if (entityType == typeof(ListItemEntity))
            {
                switch (fieldName)
                {
                    case "Id": return "ListItemId";
                    case "List Type": return "ListTypeCode";
                    case "Title": return "Item";
                    case "Sequence": return "ListOrder";
                }
            }
            else if (entityType == typeof(LocationEntity))
            {
                switch (fieldName)
                {
                    case "Id": return "LocationId";
                    case "Title": return "Location";
                }
            }
            else if (entityType == typeof(PersonEntity))
            {
                switch (fieldName)
                {
                    case "Id": return "PersonId";
                    case "Display Name": return "DisplayName";
                }
            }
            else if (entityType == typeof(UnitEntity))
            {
                if (fieldName == "Code")
                {
                    return "UnitCode";
                }
            }
            else if (entityType == typeof(ChecklistEntity))
            {
                if (fieldName == "Id")
                {
                    return "ChecklistId";
                }
            }

            return fieldName;
        }

        #endregion

        #region Repository Query

        /// <summary>
        /// Binds TEntity for the repository's generic static methods. The explicit interface
        /// members copy typed results into IEntity lists for reflective callers, and the public
        /// members return typed collections for generic callers.
        /// </summary>
        private class RepositoryQuery<TEntity> : IRepositoryQuery
            where TEntity : class, IEntity, new()
        {
            ICollection<IEntity> IRepositoryQuery.GetCollection(int? maxItems, IEnumerable<IEntityPredicateExpression> filters, IEnumerable<IEntitySortClause> sortBy)
            {
                return GetCollection(maxItems, filters, sortBy).Cast<IEntity>().ToList();
            }

            public ICollection<TEntity> GetCollection(int? maxItems, IEnumerable<IEntityPredicateExpression> filters, IEnumerable<IEntitySortClause> sortBy)
            {
                // A null maxItems becomes 0, so null and 0 reach the repository as the same limit.
                // Sort clauses are materialised to an array, or passed as null when absent.
                return Repository.GetCollection<TEntity>(maxItems ?? 0, filters, sortBy != null ? sortBy.ToArray() : null);
            }

            ICollection<IEntity> IRepositoryQuery.GetCollection(int entityCount, int step, IEnumerable<IEntityPredicateExpression> filters, IEnumerable<IEntitySortClause> sortBy)
            {
                return GetCollection(entityCount, step, filters, sortBy).Cast<IEntity>().ToList();
            }

            public ICollection<TEntity> GetCollection(int entityCount, int step, IEnumerable<IEntityPredicateExpression> filters, IEnumerable<IEntitySortClause> sortBy)
            {
                // Paging arguments are forwarded unchanged; sort handling matches the maxItems
                // overload.
                return Repository.GetCollection<TEntity>(entityCount, step, filters, sortBy != null ? sortBy.ToArray() : null);
            }

            int IRepositoryQuery.GetCount(IEnumerable<IEntityPredicateExpression> filters)
            {
                return GetCount(filters);
            }

            public int GetCount(IEnumerable<IEntityPredicateExpression> filters)
            {
                return Repository.GetCount<TEntity>(filters);
            }
        }

        /// <summary>
        /// Private, so only this class can create and call these queries. It gives code that knows
        /// the entity type only at runtime a non-generic way to reach a RepositoryQuery&lt;T&gt;.
        /// </summary>
        private interface IRepositoryQuery
        {
            ICollection<IEntity> GetCollection(int? maxItems, IEnumerable<IEntityPredicateExpression> filters, IEnumerable<IEntitySortClause> sortBy);
            ICollection<IEntity> GetCollection(int entityCount, int step, IEnumerable<IEntityPredicateExpression> filters, IEnumerable<IEntitySortClause> sortBy);
            int GetCount(IEnumerable<IEntityPredicateExpression> filters);
        }

        #endregion
    }
}
