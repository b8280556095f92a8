/*
 * Generic create, read, update, delete and query storage for one entity type on a shared SQLite
 * connection. The constructor creates the table for TEntity. Each operation holds the shared lock
 * around its connection call, and failures are caught and reported through Repository.OnError;
 * callers get 0, false, null or an empty collection instead. Queries add one Where per
 * EntityPredicateExpression filter and turn EntitySortClause sorts into OrderBy/ThenBy selectors.
 * Retrieved entities that implement IRetrievableEntity are told through WasRetrieved. Errors are
 * not logged for entity types that implement IEntityStorageSupportEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;

namespace PrineVan.Mobile.Core.Storage.SQLite
{
	/// <summary>
	/// This class provides SQLite specific entity storage retrieve/delete/fetch/delta functionality 
	/// via a SQLite connection provided by the platform.
	/// </summary>
	public sealed class SQLiteEntityStorage<TEntity> : IEntityStorage<TEntity>
		where TEntity : class, IEntity, new()
	{
		private SQLiteConnection connection;
		private readonly object syncObject;

		private string entityName;
		private bool logErrors;

		public SQLiteEntityStorage(SQLiteConnection connection, object syncObject)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			if (syncObject == null)
			{
				throw new ArgumentNullException("syncObject");
			}

			this.connection = connection;
			this.syncObject = syncObject;
			entityName = typeof(TEntity).Name;
			// A throwaway instance is created only to test the entity type for
			// IEntityStorageSupportEntity.
			logErrors = !(new TEntity() is IEntityStorageSupportEntity);

			lock (this.syncObject)
			{
				try
				{
					// A failure here is logged once and then turns logErrors off, which silences
					// every later error log from this instance.
					this.connection.CreateTable<TEntity>();
				}
				catch (Exception ex)
				{
					if (logErrors)
					{
						Repository.OnError(string.Format("Could not create table for " + entityName), ex);
						logErrors = false;
					}
				}
			}
		}

		#region IEntityStorage Implementation
		/// <summary>
		/// Create the specified entity.
		/// </summary>
		public bool Create(TEntity entity)
		{
			var numberOfRowsAffected = 0;
			try
			{
				lock (this.syncObject)
				{
					// Returns true only when at least one row was written. Any exception, such as
					// a constraint violation, yields false.
					numberOfRowsAffected = connection.Insert(entity);
				}
			}
			catch (Exception ex)
			{
				if (logErrors)
				{
					Repository.OnError(string.Format("Could not create {0}", entityName), ex);
				}
			}

			return numberOfRowsAffected > 0;
		}

		/// <summary>
		/// Update the specified entity.
		/// </summary>
		/// <param name="entity">Entity.</param>
		public bool Update(TEntity entity)
		{
			var numberOfRowsAffected = 0;
			try
			{
				lock (this.syncObject)
				{
					// sqlite-net matches the row by the entity's primary key, so an entity with no
					// stored row yields zero rows and false.
					numberOfRowsAffected = connection.Update(entity);
				}
			}
			catch (Exception ex)
			{
				if (logErrors)
				{
					Repository.OnError(string.Format("Could not update {0}", entityName), ex);
				}
			}

			return numberOfRowsAffected > 0;
		}

		/// <summary>
		/// Delete entity.
		/// </summary>
		public bool Delete(TEntity entity)
		{
			var numberOfRowsAffected = 0;
			try
			{
				lock (this.syncObject)
				{
					// Delete also works by primary key. A missing row or an exception gives false.
					numberOfRowsAffected = connection.Delete(entity);
				}
			}
			catch (Exception ex)
			{
				if (logErrors)
				{
					Repository.OnError(string.Format("Could not delete {0}", entityName), ex);
				}
			}

			return numberOfRowsAffected > 0;
		}

		/// <summary>
		/// Deletes all entities based on the predicate expressions provided.  If not surrounding the call
		/// with a transaction SQLite will still execute this in one transaction.
		/// </summary>
		public int Delete(IEnumerable<IEntityPredicateExpression> filters)
		{
			var numberOfRowsAffected = default(int);

			try
			{
				// With no filters the predicate matches everything, so a null or empty filter list
				// deletes every row. Two or more filters make CombineFilters throw
				// NotImplementedException, which is caught here, and the method returns 0.
				var query = this.CombineFilters(filters) ?? (_ => true);

				lock (this.syncObject)
				{
					numberOfRowsAffected = connection.Table<TEntity>().Delete(query);
				}
			}
			catch (Exception ex)
			{
				if (logErrors)
				{
					Repository.OnError(string.Format("Could not delete {0} collection via query", entityName), ex);
				}
			}

			return numberOfRowsAffected;
		}

		/// <summary>
		/// Retrieve the specified entity based on its primary key.
		/// </summary>
		public TEntity Retrieve<TKey>(TKey primaryKey)
		{
			TEntity entity = default(TEntity);
			try
			{
				lock (this.syncObject)
				{
					// sqlite-net's Get throws InvalidOperationException when no row has the key.
					// The next catch swallows it without logging, and the method returns null.
					entity = connection.Get<TEntity>(primaryKey);
				}
				this.MarkAsRetrieved(entity);
			}
			catch (InvalidOperationException)
			{
				// no entities found! that's ok -- we don't want to care about this exception here...
			}
			catch (Exception ex)
			{
				if (logErrors)
				{
					Repository.OnError(string.Format("Could not retrieve " + entityName + " with key {0}", primaryKey), ex);
				}
			}

			return entity;
		}

		/// <summary>
		/// Retrieve the specified entity collection based on a predicate.
		/// </summary>
		public ICollection<TEntity> Retrieve(IEnumerable<IEntityPredicateExpression> filters, IEnumerable<IEntitySortClause> sortBy, int maxEntityCount)
		{
			ICollection<TEntity> entities = this.RetrieveInternal(filters, sortBy, maxEntityCount);

			return entities;
		}

		/// <summary>
		/// Retrieve the specified entity collection based on a predicate.
		/// </summary>
		public ICollection<TEntity> Retrieve(IEnumerable<IEntityPredicateExpression> filters, IEnumerable<IEntitySortClause> sortBy, int entityCount, int step)
		{
			ICollection<TEntity> entities = this.RetrieveInternal(filters, sortBy, entityCount, step);

			return entities;
		}

		private ICollection<TEntity> RetrieveInternal(IEnumerable<IEntityPredicateExpression> filters, IEnumerable<IEntitySortClause> sortBy, int entityCount, int? step = null)
		{
			ICollection<TEntity> entities = null;
			try
			{
				// The query is composed outside the lock. Only ToList, which runs the SQL,
				// executes under it.
				var query = this.connection.Table<TEntity>();
				query = this.ApplyFilters(query, filters);
				query = this.ApplySorting(query, sortBy);

				// Paging applies only when entityCount is positive, and step is a row offset.
				// Example: entityCount 20 with step 40 skips 40 rows and returns rows 41 to 60. An
				// entityCount of 0 or less returns all matches and ignores step.
				if (entityCount > 0)
				{
					if (step.HasValue && step.Value > 0)
					{
						query = query.Skip(step.Value);
					}

					query = query.Take(entityCount);
				}

				lock (this.syncObject)
				{
					entities = query.ToList();
				}

				foreach (var entity in entities)
				{
					this.MarkAsRetrieved(entity);
				}
			}
			catch (Exception ex)
			{
				if (logErrors)
				{
					Repository.OnError("Could not retrieve " + entityName + " collection via query", ex);
				}
			}

			// After a failed query the caller gets an empty array, not null.
			return entities ?? new TEntity[] { };
		}

		/// <summary>
		/// Gets the number of instances meeting the filter criteria.
		/// </summary>
		public int Count(IEnumerable<IEntityPredicateExpression> filters)
		{
			var count = 0;
			try
			{
				lock (this.syncObject)
				{
					// The filtered query is executed as a SQL count rather than by loading the
					// entities.
					count = this.ApplyFilters(this.connection.Table<TEntity>(), filters).Count();
				}
			}
			catch (Exception ex)
			{
				if (logErrors)
				{
					Repository.OnError("Could not perform " + entityName + " count", ex);
				}
			}

			return count;
		}

		#region Private routines

		private void MarkAsRetrieved(TEntity entity)
		{
			var retrievable = entity as IRetrievableEntity;
			if (retrievable != null)
			{
				retrievable.WasRetrieved();
			}
		}

		private Expression<Func<TEntity, bool>> AsLinq(IEntityPredicateExpression expression)
		{
			var result = expression as EntityPredicateExpression<TEntity>;
			// Any other predicate implementation throws. Every caller catches this and treats it
			// as a failed query.
			if (!(expression is EntityPredicateExpression<TEntity>))
			{
				throw new InvalidOperationException("Only EntityPredicateExpression filtering is supported");
			}

			return result.Expression;
		}

		/// <summary>
		/// Returns the single criteria of the given filter collection; combining
		/// several criteria is not supported.
		/// </summary>
		private Expression<Func<TEntity, bool>> CombineFilters(IEnumerable<IEntityPredicateExpression> filters)
		{
			// Returning null lets Delete fall back to its match-all predicate.
			if (filters == null || !filters.Any())
			{
				return null;
			}

			var query = filters.Select(expression =>
				{
					return this.AsLinq(expression);
				})
				.ToList();

			// With two or more criteria the method reaches the throw below, which Delete catches
			// and turns into 0.
			if (query.Count == 1)
			{
				return query.Single();
			}

			throw new NotImplementedException();
		}

		private TableQuery<TEntity> ApplyFilters(TableQuery<TEntity> query, IEnumerable<IEntityPredicateExpression> filters)
		{
			TableQuery<TEntity> filteredQuery = query;
			if (filters != null)
			{
				foreach (var expression in filters)
				{
					// Null filters are skipped. Each remaining filter adds another Where, so the
					// filters combine as AND.
					if (expression == null)
					{
						continue;
					}

					var filter = this.AsLinq(expression);
					if (filter != null)
					{
						filteredQuery = filteredQuery.Where(filter);
					}
				}
			}

			return filteredQuery;
		}

		private TableQuery<TEntity> ApplySorting(TableQuery<TEntity> query, IEnumerable<IEntitySortClause> sortBy)
		{
			TableQuery<TEntity> sortedQuery = query;

			if (sortBy != null)
			{
				bool appliedFirstSort = false;
				foreach (IEntitySortClause sortClause in sortBy)
				{
					if (sortClause == null)
					{
						continue;
					}

					var clause = sortClause as EntitySortClause;
					if (clause == null)
					{
						throw new InvalidOperationException("Only EntitySortClause sorting is supported");
					}

					var sortParameter = Expression.Parameter(typeof(TEntity), "e");
					// Builds e => (object)e.Property from the clause's property name. A name the
					// entity type does not have makes Expression.Property throw ArgumentException.
					var propertySelector = Expression.Lambda<Func<TEntity, object>>(Expression.Convert(Expression.Property(sortParameter, clause.Property), typeof(object)), sortParameter);

					// The first non-null clause sets the primary order and later ones break ties.
					// Example: [Name ascending, Date descending] yields
					// OrderBy(Name).ThenByDescending(Date).
					if (!appliedFirstSort)
					{
						sortedQuery = clause.Ascending ? sortedQuery.OrderBy(propertySelector) : sortedQuery.OrderByDescending(propertySelector);
					}
					else
					{
						sortedQuery = clause.Ascending ? sortedQuery.ThenBy(propertySelector) : sortedQuery.ThenByDescending(propertySelector);
					}

					appliedFirstSort = true;
				}
			}

			return sortedQuery;
		}

		#endregion

		#endregion
	}
}
