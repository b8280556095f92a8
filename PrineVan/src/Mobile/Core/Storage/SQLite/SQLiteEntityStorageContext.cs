using System;
using System.Collections.Concurrent;
using SQLite;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Storage.SQLite
{
	/// <summary>
	/// The SQLite Entity Storage Context hands out one entity storage per entity type, all sharing the
	/// SQLite connection and synchronization object the platform has provided, and runs transactions on that connection.
	/// </summary>
	public class SQLiteEntityStorageContext : IEntityStorageContext
	{
		private SQLiteConnection connection;
		private ConcurrentDictionary<Type, object> entityStorage;
		private readonly object syncObject;

		public SQLiteEntityStorageContext(SQLiteConnection connection, object syncObject)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			this.connection = connection;
			this.syncObject = syncObject;
			entityStorage = new ConcurrentDictionary<Type, object>();
		}

		#region IEntityStorageContext Implementation

		/// <summary>
		/// Caches one storage per entity type. Two threads missing the cache together may each
		/// build one (and each run CreateTable); the last write wins.
		/// </summary>
		public IEntityStorage<TEntity> GetEntityStorage<TEntity>()
			where TEntity : class, IEntity, new()
		{
			Type type = typeof(TEntity);
			object storageObject;

			if (entityStorage.TryGetValue(type, out storageObject))
			{
				return (SQLiteEntityStorage<TEntity>)storageObject;
			}

			var storage = new SQLiteEntityStorage<TEntity>(connection, this.syncObject);
			entityStorage[type] = storage;
			return storage;
		}

		#endregion

		/// <summary>
		/// Transactions run on the shared connection, so they span all entity storages of this
		/// context.
		/// </summary>
		public void BeginTransaction()
		{
			this.connection.BeginTransaction();
		}

		public void CommitTransaction()
		{
			this.connection.Commit();
		}

		public void RollbackTransaction()
		{
			this.connection.Rollback();
		}
	}
}
