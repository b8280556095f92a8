using System;

using System.Collections.Generic;
using System.Linq;

using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Storage.Orm
{
    /// <summary>
    /// Repository provides an information store for all IEntities which 
    /// has been registered with the Repository
    /// </summary>
    public static class Repository
    {
        /// <summary>
        /// Gets the context used to represent storage interactions on a data store
        /// </summary>
        public static IEntityStorageContext Context { get; set; }

        /// <summary>
        /// Gets a single entity of the given type by its primary key
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="primaryKey">The primary key of the entity</param>
        /// <returns>The entity with the given key, otherwise null</returns>
        public static TEntity GetSingle<TEntity, TKey>(TKey primaryKey)
            where TEntity : class, IEntity, new()
        {
            // This overload and every read below catch all exceptions, log them and return a
            // fallback value. Callers cannot tell a failure from an empty result.
            TEntity entity;
            try
            {
                entity = Repository.Context.GetEntityStorage<TEntity>().Retrieve(primaryKey);
            }
            catch (System.Exception e)
            {
                // On failure the result is null, the same value returned when no entity has the
                // key.
                entity = default(TEntity);
                Repository.OnError(String.Format("Could not retrieve {0} by key {1}", typeof(TEntity).Name, primaryKey), e);
            }
            return entity;
        }

        /// <summary>
        /// Returns the first entity of the given type by using the collection of predicate expressions provided, which allows the entity collection to be filtered
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="filters">The collection of predicate expressions provided to filter the entity collection</param>
        /// <returns>An entity of the given type filtered by the provided criteria</returns>
        public static TEntity GetSingle<TEntity>(params IEntityPredicateExpression[] filters)
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> entities;

            try
            {
                // At most two rows are fetched. That is enough to tell exactly one match from
                // several without reading the whole set.
                entities = Repository.Context.GetEntityStorage<TEntity>().Retrieve(filters, null, 2);
            } catch (System.Exception e)
            {
                entities = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            // A single result is returned only when exactly one entity matches; no match or
            // several matches both give null.
            if (entities != null && entities.Count == 1)
                return entities.ElementAt(0);

            return null;
        }

        /// <summary>
        /// Gets a collection of all entities of the given type
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <returns>A collection of entities of the given type</returns>
        public static ICollection<TEntity> GetCollection<TEntity>()
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                // A limit of 0 is passed for these unbounded reads, meaning no cap on the number
                // of rows.
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(null, null, 0);
            }
            catch (System.Exception e)
            {
                // On failure the result is an empty array, never null.
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Gets a collection of all entities of the given type sorted
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="sortBy">The collection of clauses used to specify the method in which the entity collection should be sorted</param>
        /// <returns>A collection of entities of the given type</returns>
        public static ICollection<TEntity> GetCollection<TEntity>(params IEntitySortClause[] sortBy)
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(null, sortBy, 0);
            }
            catch (System.Exception e)
            {
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;            
        }

        /// <summary>
        /// Gets a collection of entities given a collection of predicate expressions
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="filters">The collection of predicate expressions used for filtering the entity collection</param>
        /// <returns>A collection of entities of the given type filtered by the provided cirteria</typeparam></returns>
        public static ICollection<TEntity> GetCollection<TEntity>(params IEntityPredicateExpression[] filters)
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(filters, null, 0);
            }
            catch (System.Exception e)
            {
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Gets a collection of entities given a collection of predicate expressions and the max collection size
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="maxEntityCount">The maximum number of entities to return</param>
        /// <param name="filters">The collection of predicate expressions used for filtering the entity collection</param>
        /// <returns>A collection of entities of the given type filtered by the provided cirteria</typeparam></returns>
        public static ICollection<TEntity> GetCollection<TEntity>(int maxEntityCount, params IEntityPredicateExpression[] filters)
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(filters, null, maxEntityCount);
            }
            catch (System.Exception e)
            {
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Gets a collection of entities given a collection of sorting clauses and the max collection size
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="sortBy">Sort clauses containing the property and direction to sort by</param>
        /// <returns>A collection of entities of the given type filtered by the provided cirteria</typeparam></returns>
        public static ICollection<TEntity> GetCollection<TEntity>(IEntityPredicateExpression filter, params IEntitySortClause[] sortBy)
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                // The single filter is wrapped in an array; a null filter is passed on as one null
                // element.
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(new IEntityPredicateExpression[] { filter }, sortBy, 0);
            }
            catch (System.Exception e)
            {
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Gets a collection of entities given a collection of sorting clauses and the max collection size
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="maxEntityCount">The maximum number of entities to return</param>
        /// <param name="sortBy">Sort clauses containing the property and direction to sort by</param>
        /// <returns>A collection of entities of the given type filtered by the provided cirteria</typeparam></returns>
        public static ICollection<TEntity> GetCollection<TEntity>(int maxEntityCount, IEntityPredicateExpression filter, params IEntitySortClause[] sortBy)
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(new IEntityPredicateExpression[] { filter }, sortBy, maxEntityCount);
            }
            catch (System.Exception e)
            {
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Gets a collection of entities given a collection of sorting clauses and the max collection size
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="sortBy">Sort clauses containing the property and direction to sort by</param>
        /// <returns>A collection of entities of the given type filtered by the provided cirteria</typeparam></returns>
        public static ICollection<TEntity> GetCollection<TEntity>(IEnumerable<IEntityPredicateExpression> filters, params IEntitySortClause[] sortBy)
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(filters, sortBy, 0);
            }
            catch (System.Exception e)
            {
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Gets a collection of entities given a collection of sorting clauses and the max collection size
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="maxEntityCount">The maximum number of entities to return</param>
        /// <param name="sortBy">Sort clauses containing the property and direction to sort by</param>
        /// <returns>A collection of entities of the given type filtered by the provided cirteria</typeparam></returns>
        public static ICollection<TEntity> GetCollection<TEntity>(int maxEntityCount, IEnumerable<IEntityPredicateExpression> filters, params IEntitySortClause[] sortBy)
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(filters, sortBy, maxEntityCount);
            }
            catch (System.Exception e)
            {
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;
        }

        public static ICollection<TEntity> GetCollection<TEntity>(int entityCount, int step, IEntityPredicateExpression filter, params IEntitySortClause[] sortBy)
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                // The entityCount and step values go to the storage layer for paged reads.
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(new IEntityPredicateExpression[] { filter }, sortBy, entityCount, step);
            }
            catch (System.Exception e)
            {
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;
        }

        public static ICollection<TEntity> GetCollection<TEntity>(int entityCount, int step, IEnumerable<IEntityPredicateExpression> filters, params IEntitySortClause[] sortBy) 
            where TEntity : class, IEntity, new()
        {
            ICollection<TEntity> result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Retrieve(filters, sortBy, entityCount, step);
            }
            catch (System.Exception e)
            {
                result = new TEntity[] { };
                Repository.OnError(String.Format("Could not retrieve {0} collection", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Gets a count of all entities of the given type
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <returns>The count of entities of the given type</returns>
        public static int GetCount<TEntity>()
            where TEntity : class, IEntity, new()
        {
            int result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Count(null);
            }
            catch (System.Exception e)            
            {
                // A failed count gives 0, the same as when there are no entities.
                result = default(int);
                Repository.OnError(String.Format("Could not retrieve {0} count", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Gets a count of entities of the given type filtered by the given collection of entity predicate expressions
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="filters">The collection of predicate expressions used for filtering the count query</param>
        /// <returns>The count of entities of the given type</returns>
        public static int GetCount<TEntity>(IEntityPredicateExpression filter)
            where TEntity : class, IEntity, new()
        {
            // The single filter is wrapped in a one-element array and counted by the collection
            // overload.
            return GetCount<TEntity>(new IEntityPredicateExpression[] { filter });
        }

        /// <summary>
        /// Gets a count of entities of the given type filtered by the given collection of entity predicate expressions
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="filters">The collection of predicate expressions used for filtering the count query</param>
        /// <returns>The count of entities of the given type</returns>
        public static int GetCount<TEntity>(IEnumerable<IEntityPredicateExpression> filters)
            where TEntity : class, IEntity, new()
        {
            int result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Count(filters);
            }
            catch (System.Exception e)
            {
                result = 0;
                Repository.OnError(String.Format("Could not retrieve {0} count", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Deletes records by a given filter
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="filters">The collection of predicate expressions</param>
        /// <returns>The number of entities deleted</returns>
        public static int Delete<TEntity>(IEntityPredicateExpression filter)
            where TEntity : class, IEntity, new()
        {
            int result;

            try
            {
                // A failed delete logs the error and reports 0 entities deleted.
                result = Repository.Context.GetEntityStorage<TEntity>().Delete(new IEntityPredicateExpression[] { filter });
            }
            catch (System.Exception e)
            {
                result = 0;
                Repository.OnError(String.Format("Could not delete {0}", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Deletes records by a given filter
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="filters">The collection of predicate expressions</param>
        /// <returns>The number of entities deleted</returns>
        public static int Delete<TEntity>(IEnumerable<IEntityPredicateExpression> filters)
            where TEntity : class, IEntity, new()
        {
            int result;

            try
            {
                result = Repository.Context.GetEntityStorage<TEntity>().Delete(filters);
            }
            catch (System.Exception e)
            {
                result = 0;
                Repository.OnError(String.Format("Could not delete {0}", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Deletes all entities by a given filter
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to retrieve</typeparam>
        /// <param name="filters">The collection of predicate expressions</param>
        /// <returns>The number of entities deleted</returns>
        public static int DeleteAll<TEntity>()
            where TEntity : class, IEntity, new()
        {
            int result;

            try
            {
                // A null filter set is passed on purpose so that no filter applies. The cast picks
                // the collection overload of Delete rather than the one that takes an entity.
                result = Repository.Context.GetEntityStorage<TEntity>().Delete((IEnumerable<IEntityPredicateExpression>)null);
            }
            catch (System.Exception e)
            {
                result = 0;
                Repository.OnError(String.Format("Could not delete all {0}", typeof(TEntity).Name), e);
            }

            return result;
        }

        /// <summary>
        /// Starts a transaction within the data store, any operations performed on the repository will be performed atomically against the data store
        /// </summary>
        public static void BeginTransaction()
        {
            // The transaction methods do not catch errors, so failures reach the caller, and a
            // null Context throws.
            Repository.Context.BeginTransaction();
        }

        /// <summary>
        /// Rollsback all pending operations within the transaction on the data store to before the transaction was initiated against the data store and ends the transaction
        /// </summary>
        public static void RollbackTransaction()
        {
            Repository.Context.RollbackTransaction();
        }
        
        /// <summary>
        /// Commits all pending operations within the transaction on the data store and ends the transaction
        /// </summary>
        public static void CommitTransaction()
        {
            Repository.Context.CommitTransaction();
        }

        #region Helpers

        /// <summary>
        /// Persists an entity to the data store
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to create</typeparam>
        /// <param name="entity">The entity to save</param>
        /// <returns>True if saved successfully, otherwise false</returns>
        internal static bool Create<TEntity>(TEntity entity)
            where TEntity : class, IEntity, new()
        {
            // Create, Update and Delete on a single entity do not catch errors either; exceptions
            // reach the caller.
            return Repository.Context.GetEntityStorage<TEntity>().Create(entity);
        }

        /// <summary>
        /// Updates an entity's changes to the data store
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to update</typeparam>
        /// <param name="entity">The entity to update</param>
        /// <returns>True if updated successfully, otherwise false</returns>
        internal static bool Update<TEntity>(TEntity entity)
            where TEntity : class, IEntity, new()
        {
            return Repository.Context.GetEntityStorage<TEntity>().Update(entity);
        }

        /// <summary>
        /// Deletes an entity from the database
        /// </summary>
        /// <typeparam name="TEntity">The type of entity to delete</typeparam>
        /// <param name="entity">The entity to delete</param>
        /// <returns>True if the entity was successfully deleted, otherwise false</returns>
        internal static bool Delete<TEntity>(TEntity entity)
            where TEntity : class, IEntity, new()
        {
            return Repository.Context.GetEntityStorage<TEntity>().Delete(entity);
        }

        /// <summary>
        /// Used to report problems to the Analytics usage 
        /// </summary>
        /// <param name="description"></param>
        /// <param name="error"></param>
        internal static void OnError(string description, System.Exception error)
        {
            // With no Context set the error is not recorded at all.
            if (Context != null)
            {
                ApplicationUsage.RecordError(error, description, "ORM");
            }
        }
        #endregion

    }
}
